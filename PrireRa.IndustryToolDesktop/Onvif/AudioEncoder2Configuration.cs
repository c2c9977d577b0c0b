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
	public class AudioEncoder2Configuration : ConfigurationEntity
	{
		private string encodingField;

		private MulticastConfiguration multicastField;

		private int bitrateField;

		private int sampleRateField;

		private XmlElement[] anyField;

		private XmlAttribute[] anyAttrField;

		[XmlElement(Order = 0)]
		public string Encoding
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return encodingField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				encodingField = value;
				this.RaisePropertyChanged("Encoding");
			}
		}

		[XmlElement(Order = 1)]
		public MulticastConfiguration Multicast
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return multicastField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				multicastField = value;
				this.RaisePropertyChanged("Multicast");
			}
		}

		[XmlElement(Order = 2)]
		public int Bitrate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return bitrateField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				bitrateField = value;
				this.RaisePropertyChanged("Bitrate");
			}
		}

		[XmlElement(Order = 3)]
		public int SampleRate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return sampleRateField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				sampleRateField = value;
				this.RaisePropertyChanged("SampleRate");
			}
		}

		[XmlAnyElement(Order = 4)]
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
