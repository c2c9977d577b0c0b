using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PrireRa.IndustryToolDesktop.OnvifPTZService
{
	[GeneratedCode("System.Xml", "4.7.3056.0")]
	[Serializable]
	[DesignerCategory("code")]
	[XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
	[DebuggerStepThrough]
	public class Exposure : INotifyPropertyChanged
	{
		private ExposureMode modeField;

		private ExposurePriority priorityField;

		private Rectangle windowField;

		private float minExposureTimeField;

		private float maxExposureTimeField;

		private float minGainField;

		private float maxGainField;

		private float minIrisField;

		private float maxIrisField;

		private float exposureTimeField;

		private float gainField;

		private float irisField;

		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		[XmlElement(Order = 0)]
		public ExposureMode Mode
		{
			get
			{
				return modeField;
			}
			set
			{
				modeField = value;
				RaisePropertyChanged("Mode");
			}
		}

		[XmlElement(Order = 1)]
		public ExposurePriority Priority
		{
			get
			{
				return priorityField;
			}
			set
			{
				priorityField = value;
				RaisePropertyChanged("Priority");
			}
		}

		[XmlElement(Order = 2)]
		public Rectangle Window
		{
			get
			{
				return windowField;
			}
			set
			{
				windowField = value;
				RaisePropertyChanged("Window");
			}
		}

		[XmlElement(Order = 3)]
		public float MinExposureTime
		{
			get
			{
				return minExposureTimeField;
			}
			set
			{
				minExposureTimeField = value;
				RaisePropertyChanged("MinExposureTime");
			}
		}

		[XmlElement(Order = 4)]
		public float MaxExposureTime
		{
			get
			{
				return maxExposureTimeField;
			}
			set
			{
				maxExposureTimeField = value;
				RaisePropertyChanged("MaxExposureTime");
			}
		}

		[XmlElement(Order = 5)]
		public float MinGain
		{
			get
			{
				return minGainField;
			}
			set
			{
				minGainField = value;
				RaisePropertyChanged("MinGain");
			}
		}

		[XmlElement(Order = 6)]
		public float MaxGain
		{
			get
			{
				return maxGainField;
			}
			set
			{
				maxGainField = value;
				RaisePropertyChanged("MaxGain");
			}
		}

		[XmlElement(Order = 7)]
		public float MinIris
		{
			get
			{
				return minIrisField;
			}
			set
			{
				minIrisField = value;
				RaisePropertyChanged("MinIris");
			}
		}

		[XmlElement(Order = 8)]
		public float MaxIris
		{
			get
			{
				return maxIrisField;
			}
			set
			{
				maxIrisField = value;
				RaisePropertyChanged("MaxIris");
			}
		}

		[XmlElement(Order = 9)]
		public float ExposureTime
		{
			get
			{
				return exposureTimeField;
			}
			set
			{
				exposureTimeField = value;
				RaisePropertyChanged("ExposureTime");
			}
		}

		[XmlElement(Order = 10)]
		public float Gain
		{
			get
			{
				return gainField;
			}
			set
			{
				gainField = value;
				RaisePropertyChanged("Gain");
			}
		}

		[XmlElement(Order = 11)]
		public float Iris
		{
			get
			{
				return irisField;
			}
			set
			{
				irisField = value;
				RaisePropertyChanged("Iris");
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
