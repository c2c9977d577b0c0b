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
	public class NetworkInterface : DeviceEntity
	{
		private bool enabledField;

		private NetworkInterfaceInfo infoField;

		private NetworkInterfaceLink linkField;

		private IPv4NetworkInterface iPv4Field;

		private IPv6NetworkInterface iPv6Field;

		private NetworkInterfaceExtension extensionField;

		private XmlAttribute[] anyAttrField;

		[XmlElement(Order = 0)]
		public bool Enabled
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return enabledField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				enabledField = value;
				RaisePropertyChanged(nameof(Enabled));
			}
		}

		[XmlElement(Order = 1)]
		public NetworkInterfaceInfo Info
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return infoField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				infoField = value;
				RaisePropertyChanged(nameof(Info));
			}
		}

		[XmlElement(Order = 2)]
		public NetworkInterfaceLink Link
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return linkField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				linkField = value;
				RaisePropertyChanged(nameof(Link));
			}
		}

		[XmlElement(Order = 3)]
		public IPv4NetworkInterface IPv4
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return iPv4Field;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				iPv4Field = value;
				RaisePropertyChanged(nameof(IPv4));
			}
		}

		[XmlElement(Order = 4)]
		public IPv6NetworkInterface IPv6
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return iPv6Field;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				iPv6Field = value;
				RaisePropertyChanged(nameof(IPv6));
			}
		}

		[XmlElement(Order = 5)]
		public NetworkInterfaceExtension Extension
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
		public NetworkInterface()
		{
		}
	}
}
