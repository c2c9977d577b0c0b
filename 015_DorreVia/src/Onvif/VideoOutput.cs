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
				RaisePropertyChanged(StringTable.Default.GetString(102854));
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
				RaisePropertyChanged(StringTable.Default.GetString(96286));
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
				RaisePropertyChanged(StringTable.Default.GetString(102870));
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
				RaisePropertyChanged(StringTable.Default.GetString(102896));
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
				RaisePropertyChanged(StringTable.Default.GetString(102940));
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
				RaisePropertyChanged(StringTable.Default.GetString(102966));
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
				RaisePropertyChanged(StringTable.Default.GetString(92920));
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
		public VideoOutput()
		{
			RuntimeInitializer.Current.Initialize();
		}
	}
}
