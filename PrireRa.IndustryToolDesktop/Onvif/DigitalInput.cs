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
	public class DigitalInput : DeviceEntity
	{
		private XmlElement[] anyField;

		private DigitalIdleState idleStateField;

		private bool idleStateFieldSpecified;

		private XmlAttribute[] anyAttrField;

		[XmlAnyElement(Order = 0)]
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

		[XmlAttribute]
		public DigitalIdleState IdleState
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return idleStateField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				idleStateField = value;
				RaisePropertyChanged(nameof(IdleState));
			}
		}

		[XmlIgnore]
		public bool IdleStateSpecified
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return idleStateFieldSpecified;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				idleStateFieldSpecified = value;
				RaisePropertyChanged(nameof(IdleStateSpecified));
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
		public DigitalInput()
		{
		}
	}
}
