using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace PrireRa.IndustryToolDesktop.OnvifPTZService
{

	[GeneratedCode("System.Xml", "4.7.3056.0")]
	[Serializable]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	[XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
	public class Exposure20 : INotifyPropertyChanged
	{
		private ExposureMode modeField;

		private ExposurePriority priorityField;

		private bool priorityFieldSpecified;

		private Rectangle windowField;

		private float minExposureTimeField;

		private bool minExposureTimeFieldSpecified;

		private float maxExposureTimeField;

		private bool maxExposureTimeFieldSpecified;

		private float minGainField;

		private bool minGainFieldSpecified;

		private float maxGainField;

		private bool maxGainFieldSpecified;

		private float minIrisField;

		private bool minIrisFieldSpecified;

		private float maxIrisField;

		private bool maxIrisFieldSpecified;

		private float exposureTimeField;

		private bool exposureTimeFieldSpecified;

		private float gainField;

		private bool gainFieldSpecified;

		private float irisField;

		private bool irisFieldSpecified;

		[XmlElement(Order = 0)]
		public ExposureMode Mode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return modeField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				modeField = value;
				RaisePropertyChanged("Mode");
			}
		}

		[XmlElement(Order = 1)]
		public ExposurePriority Priority
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return priorityField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				priorityField = value;
				RaisePropertyChanged("Priority");
			}
		}

		[XmlIgnore]
		public bool PrioritySpecified
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return priorityFieldSpecified;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				priorityFieldSpecified = value;
				RaisePropertyChanged("PrioritySpecified");
			}
		}

		[XmlElement(Order = 2)]
		public Rectangle Window
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return windowField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				windowField = value;
				RaisePropertyChanged("Window");
			}
		}

		[XmlElement(Order = 3)]
		public float MinExposureTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return minExposureTimeField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				minExposureTimeField = value;
				RaisePropertyChanged("MinExposureTime");
			}
		}

		[XmlIgnore]
		public bool MinExposureTimeSpecified
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return minExposureTimeFieldSpecified;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				minExposureTimeFieldSpecified = value;
				RaisePropertyChanged("MinExposureTimeSpecified");
			}
		}

		[XmlElement(Order = 4)]
		public float MaxExposureTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return maxExposureTimeField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				maxExposureTimeField = value;
				RaisePropertyChanged("MaxExposureTime");
			}
		}

		[XmlIgnore]
		public bool MaxExposureTimeSpecified
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return maxExposureTimeFieldSpecified;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				maxExposureTimeFieldSpecified = value;
				RaisePropertyChanged("MaxExposureTimeSpecified");
			}
		}

		[XmlElement(Order = 5)]
		public float MinGain
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return minGainField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				minGainField = value;
				RaisePropertyChanged("MinGain");
			}
		}

		[XmlIgnore]
		public bool MinGainSpecified
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return minGainFieldSpecified;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				minGainFieldSpecified = value;
				RaisePropertyChanged("MinGainSpecified");
			}
		}

		[XmlElement(Order = 6)]
		public float MaxGain
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return maxGainField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				maxGainField = value;
				RaisePropertyChanged("MaxGain");
			}
		}

		[XmlIgnore]
		public bool MaxGainSpecified
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return maxGainFieldSpecified;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				maxGainFieldSpecified = value;
				RaisePropertyChanged("MaxGainSpecified");
			}
		}

		[XmlElement(Order = 7)]
		public float MinIris
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return minIrisField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				minIrisField = value;
				RaisePropertyChanged("MinIris");
			}
		}

		[XmlIgnore]
		public bool MinIrisSpecified
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return minIrisFieldSpecified;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				minIrisFieldSpecified = value;
				RaisePropertyChanged("MinIrisSpecified");
			}
		}

		[XmlElement(Order = 8)]
		public float MaxIris
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return maxIrisField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				maxIrisField = value;
				RaisePropertyChanged("MaxIris");
			}
		}

		[XmlIgnore]
		public bool MaxIrisSpecified
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return maxIrisFieldSpecified;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				maxIrisFieldSpecified = value;
				RaisePropertyChanged("MaxIrisSpecified");
			}
		}

		[XmlElement(Order = 9)]
		public float ExposureTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return exposureTimeField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				exposureTimeField = value;
				RaisePropertyChanged("ExposureTime");
			}
		}

		[XmlIgnore]
		public bool ExposureTimeSpecified
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return exposureTimeFieldSpecified;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				exposureTimeFieldSpecified = value;
				RaisePropertyChanged("ExposureTimeSpecified");
			}
		}

		[XmlElement(Order = 10)]
		public float Gain
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return gainField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				gainField = value;
				RaisePropertyChanged("Gain");
			}
		}

		[XmlIgnore]
		public bool GainSpecified
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return gainFieldSpecified;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				gainFieldSpecified = value;
				RaisePropertyChanged("GainSpecified");
			}
		}

		[XmlElement(Order = 11)]
		public float Iris
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return irisField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				irisField = value;
				RaisePropertyChanged("Iris");
			}
		}

		[XmlIgnore]
		public bool IrisSpecified
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return irisFieldSpecified;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				irisFieldSpecified = value;
				RaisePropertyChanged("IrisSpecified");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if (propertyChanged != null)
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[GeneratedCode("System.Xml", "4.7.3056.0")]
	[Serializable]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	[XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
	public class BacklightCompensation20 : INotifyPropertyChanged
	{
		private BacklightCompensationMode modeField;

		private float levelField;

		private bool levelFieldSpecified;

		[XmlElement(Order = 0)]
		public BacklightCompensationMode Mode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return modeField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				modeField = value;
				RaisePropertyChanged("Mode");
			}
		}

		[XmlElement(Order = 1)]
		public float Level
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return levelField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				levelField = value;
				RaisePropertyChanged("Level");
			}
		}

		[XmlIgnore]
		public bool LevelSpecified
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return levelFieldSpecified;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				levelFieldSpecified = value;
				RaisePropertyChanged("LevelSpecified");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		[MethodImpl(MethodImplOptions.NoInlining)]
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
