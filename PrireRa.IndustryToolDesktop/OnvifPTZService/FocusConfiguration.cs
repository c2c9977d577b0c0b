using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;

namespace PrireRa.IndustryToolDesktop.OnvifPTZService
{
	[Serializable]
	[GeneratedCode("System.Xml", "4.7.3056.0")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	[XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
	public class FocusConfiguration : INotifyPropertyChanged
	{
		private AutoFocusMode autoFocusModeField;

		private float defaultSpeedField;

		private float nearLimitField;

		private float farLimitField;

		private XmlElement[] anyField;

		private XmlAttribute[] anyAttrField;

		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		[XmlElement(Order = 0)]
		public AutoFocusMode AutoFocusMode
		{
			get
			{
				return autoFocusModeField;
			}
			set
			{
				autoFocusModeField = value;
				RaisePropertyChanged("AutoFocusMode");
			}
		}

		[XmlElement(Order = 1)]
		public float DefaultSpeed
		{
			get
			{
				return defaultSpeedField;
			}
			set
			{
				defaultSpeedField = value;
				RaisePropertyChanged("DefaultSpeed");
			}
		}

		[XmlElement(Order = 2)]
		public float NearLimit
		{
			get
			{
				return nearLimitField;
			}
			set
			{
				nearLimitField = value;
				RaisePropertyChanged("NearLimit");
			}
		}

		[XmlElement(Order = 3)]
		public float FarLimit
		{
			get
			{
				return farLimitField;
			}
			set
			{
				farLimitField = value;
				RaisePropertyChanged("FarLimit");
			}
		}

		[XmlAnyElement(Order = 4)]
		public XmlElement[] Any
		{
			get
			{
				return anyField;
			}
			set
			{
				anyField = value;
				RaisePropertyChanged("Any");
			}
		}

		[XmlAnyAttribute]
		public XmlAttribute[] AnyAttr
		{
			get
			{
				return anyAttrField;
			}
			set
			{
				anyAttrField = value;
				RaisePropertyChanged("AnyAttr");
			}
		}

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if (propertyChanged != null)
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
