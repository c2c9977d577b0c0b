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
	public class VideoOutput : DeviceEntity
	{
		private Layout layoutField;

		private VideoResolution resolutionField;

		private float refreshRateField;

		private bool refreshRateFieldSpecified;

		private float aspectRatioField;

		private bool aspectRatioFieldSpecified;

		private VideoOutputExtension extensionField;

		private XmlAttribute[] anyAttrField;

		[XmlElement(Order = 0)]
		public Layout Layout
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return layoutField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				layoutField = value;
				RaisePropertyChanged(nameof(Layout));
			}
		}

		[XmlElement(Order = 1)]
		public VideoResolution Resolution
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
				RaisePropertyChanged(nameof(Resolution));
			}
		}

		[XmlElement(Order = 2)]
		public float RefreshRate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return refreshRateField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				refreshRateField = value;
				RaisePropertyChanged(nameof(RefreshRate));
			}
		}

		[XmlIgnore]
		public bool RefreshRateSpecified
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return refreshRateFieldSpecified;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				refreshRateFieldSpecified = value;
				RaisePropertyChanged(nameof(RefreshRateSpecified));
			}
		}

		[XmlElement(Order = 3)]
		public float AspectRatio
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return aspectRatioField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				aspectRatioField = value;
				RaisePropertyChanged(nameof(AspectRatio));
			}
		}

		[XmlIgnore]
		public bool AspectRatioSpecified
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return aspectRatioFieldSpecified;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				aspectRatioFieldSpecified = value;
				RaisePropertyChanged(nameof(AspectRatioSpecified));
			}
		}

		[XmlElement(Order = 4)]
		public VideoOutputExtension Extension
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return extensionField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				extensionField = value;
				RaisePropertyChanged(nameof(Extension));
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
		public VideoOutput()
		{
		}
	}
}
