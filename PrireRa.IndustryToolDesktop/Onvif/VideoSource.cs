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
	public class VideoSource : DeviceEntity
	{
		private float framerateField;

		private VideoResolution resolutionField;

		private ImagingSettings imagingField;

		private VideoSourceExtension extensionField;

		private XmlAttribute[] anyAttrField;

		[XmlElement(Order = 0)]
		public float Framerate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return framerateField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				framerateField = value;
				RaisePropertyChanged(nameof(Framerate));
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
		public ImagingSettings Imaging
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return imagingField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				imagingField = value;
				RaisePropertyChanged(nameof(Imaging));
			}
		}

		[XmlElement(Order = 3)]
		public VideoSourceExtension Extension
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
		public VideoSource()
		{
		}
	}
}
