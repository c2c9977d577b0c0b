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
				RaisePropertyChanged(StringTable.Default.GetString(103030));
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
				RaisePropertyChanged(StringTable.Default.GetString(102334));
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
		public VideoSource()
		{
			RuntimeInitializer.Current.Initialize();
		}
	}
}
