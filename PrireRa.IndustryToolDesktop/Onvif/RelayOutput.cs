using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Serialization;
using PrireRa.IndustryToolDesktop.OnvifPTZService;

namespace PrireRa.IndustryToolDesktop.Onvif
{
	[Serializable]
	[DesignerCategory("code")]
	[DebuggerStepThrough]
	[GeneratedCode("System.Xml", "4.7.3056.0")]
	[XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
	public class RelayOutput : DeviceEntity
	{
		private RelayOutputSettings propertiesField;

		private XmlElement[] anyField;

		private XmlAttribute[] anyAttrField;

		[XmlElement(Order = 0)]
		public RelayOutputSettings Properties
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return propertiesField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				propertiesField = value;
				RaisePropertyChanged(nameof(Properties));
			}
		}

		[XmlAnyElement(Order = 1)]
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
				RaisePropertyChanged(nameof(Any));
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
				RaisePropertyChanged(nameof(AnyAttr));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RelayOutput()
		{
		}
	}
}
