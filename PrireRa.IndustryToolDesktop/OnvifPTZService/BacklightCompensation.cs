using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PrireRa.IndustryToolDesktop.OnvifPTZService
{
	[GeneratedCode("System.Xml", "4.7.3056.0")]
	[Serializable]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	[XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
	public class BacklightCompensation : INotifyPropertyChanged
	{
		private BacklightCompensationMode modeField;

		private float levelField;

		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		[XmlElement(Order = 0)]
		public BacklightCompensationMode Mode
		{
			get
			{
				return modeField;
			}
			set
			{
				modeField = value;
				RaisePropertyChanged("Mode");
			}
		}

		[XmlElement(Order = 1)]
		public float Level
		{
			get
			{
				return levelField;
			}
			set
			{
				levelField = value;
				RaisePropertyChanged("Level");
			}
		}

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
