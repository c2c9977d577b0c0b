using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Serialization;

namespace PrireRa.IndustryToolDesktop.Onvif
{
	[XmlType(Namespace = "http://www.onvif.org/ver10/schema", AnonymousType = true)]
	[GeneratedCode("System.Xml", "4.7.3056.0")]
	[Serializable]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	public class EventSubscriptionSubscriptionPolicy : INotifyPropertyChanged
	{
		private XmlElement[] anyField;

		[XmlAnyElement(Order = 0)]
		public XmlElement[] Any
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return anyField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				anyField = value;
				this.RaisePropertyChanged("Any");
			}
		}

		[method: MethodImpl(MethodImplOptions.NoInlining)]
		public event PropertyChangedEventHandler PropertyChanged;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if (propertyChanged != null)
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
