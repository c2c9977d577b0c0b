using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Serialization;

namespace PrireRa.IndustryToolDesktop.Onvif
{
	[Serializable]
	[DesignerCategory("code")]
	[DebuggerStepThrough]
	[GeneratedCode("System.Xml", "4.7.3056.0")]
	[XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
	public class AudioOutput : DeviceEntity
	{
		private XmlElement[] anyField;

		private XmlAttribute[] anyAttrField;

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
				RaisePropertyChanged(StringTable.Default.GetString(92328));
			}
		}

		[XmlAnyAttribute]
		public XmlAttribute[] AnyAttr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return anyAttrField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				anyAttrField = value;
				RaisePropertyChanged(StringTable.Default.GetString(92762));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public AudioOutput()
		{
			RuntimeInitializer.Current.Initialize();
		}
	}
}
