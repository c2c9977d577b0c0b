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
	[XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
	[GeneratedCode("System.Xml", "4.7.3056.0")]
	[Serializable]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	public class AudioSourceConfiguration : ConfigurationEntity
	{
		private string sourceTokenField;

		private XmlElement[] anyField;

		private XmlAttribute[] anyAttrField;

		[XmlElement(Order = 0)]
		public string SourceToken
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return sourceTokenField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				sourceTokenField = value;
				this.RaisePropertyChanged("SourceToken");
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
				RaisePropertyChanged("Any");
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
				RaisePropertyChanged("AnyAttr");
			}
		}
	}
}
