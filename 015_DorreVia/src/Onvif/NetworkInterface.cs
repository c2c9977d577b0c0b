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
				RaisePropertyChanged(StringTable.Default.GetString(93904));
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
				RaisePropertyChanged(StringTable.Default.GetString(102806));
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
				RaisePropertyChanged(StringTable.Default.GetString(102818));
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
				RaisePropertyChanged(StringTable.Default.GetString(102830));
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
				RaisePropertyChanged(StringTable.Default.GetString(102842));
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
		public NetworkInterface()
		{
			RuntimeInitializer.Current.Initialize();
		}
	}
}
