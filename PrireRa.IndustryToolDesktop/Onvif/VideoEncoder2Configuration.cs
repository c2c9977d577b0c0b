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
	public class VideoEncoder2Configuration : ConfigurationEntity
	{
		private string encodingField;

		private VideoResolution2 resolutionField;

		private VideoRateControl2 rateControlField;

		private MulticastConfiguration multicastField;

		private float qualityField;

		private XmlElement[] anyField;

		private int govLengthField;

		private bool govLengthFieldSpecified;

		private string profileField;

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
		public VideoResolution2 Resolution
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return resolutionField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				resolutionField = value;
				this.RaisePropertyChanged("Resolution");
			}
		}

		[XmlElement(Order = 2)]
		public VideoRateControl2 RateControl
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return rateControlField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				rateControlField = value;
				this.RaisePropertyChanged("RateControl");
			}
		}

		[XmlElement(Order = 3)]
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

		[XmlElement(Order = 4)]
		public float Quality
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return qualityField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				qualityField = value;
				this.RaisePropertyChanged("Quality");
			}
		}

		[XmlAnyElement(Order = 5)]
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

		[XmlAttribute]
		public int GovLength
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return govLengthField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				govLengthField = value;
				this.RaisePropertyChanged("GovLength");
			}
		}

		[XmlIgnore]
		public bool GovLengthSpecified
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return govLengthFieldSpecified;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				govLengthFieldSpecified = value;
				this.RaisePropertyChanged("GovLengthSpecified");
			}
		}

		[XmlAttribute]
		public string Profile
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return profileField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				profileField = value;
				this.RaisePropertyChanged("Profile");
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
