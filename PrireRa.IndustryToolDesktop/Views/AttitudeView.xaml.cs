/*
 * Shows an attitude indicator whose roll, pitch and yaw are float dependency properties. Each
 * property's change callback writes the new value straight into a named transform or gradient stop
 * from the XAML, so bindings move the display without extra code.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
	/// <summary>
	/// AttitudeView.xaml 的交互逻辑
	/// </summary>
	public sealed partial class AttitudeView : UserControl
	{
		/// <summary>
		/// Set to 1500 in the constructor; only this class can change it.
		/// </summary>
		private ushort steering;

		public ushort Steering
		{
			get { return steering; }
			private set { steering = value; }
		}

		private ushort advance;

		public ushort Advance
		{
			get { return advance; }
			private set { advance = value; }
		}

		/// <summary>
		/// 横滚 ± 90度
		/// </summary>		
		public static readonly DependencyProperty RollProperty = DependencyProperty.Register("Roll", typeof(float),
		typeof(AttitudeView), new PropertyMetadata(0f, (s, e) =>
		{
			var display = s as AttitudeView;
			if (display != null)
			{
				// The sign is flipped, so a positive roll turns the rotate transform the other
				// way.
				display.RollAndPitchRotateTransform.Angle = -(float)e.NewValue;
			}
		}));

		/// <summary>
		/// 横滚 ± 90度
		/// </summary>
		public float Roll
		{
			get
			{
				return (float)GetValue(RollProperty);
			}
			set
			{
				SetValue(RollProperty, value);
			}
		}

		/// <summary>
		///  机头俯仰度
		/// </summary>
		public static readonly DependencyProperty PitchProperty = DependencyProperty.Register("Pitch", typeof(float),
		typeof(AttitudeView), new PropertyMetadata(0f, (s, e) =>
		{
			var display = s as AttitudeView;
			if (display != null)
			{
				// Maps pitch from -90..90 onto a 0..1 gradient offset, plus 0.01; for example,
				// pitch 0 gives 0.51 and pitch 90 gives 1.01.
				display.HorizontalLine1.Offset = ((float)e.NewValue + 90) / 180 + 0.01;//俯仰从-90~90， 百分比在0~1
				// The second stop sits 0.02 above the first, so pitch 0 gives 0.53 and the horizon
				// is drawn as a thin band.
				display.HorizontalLine2.Offset = display.HorizontalLine1.Offset + 0.02;//俯仰从-90~90， 百分比在0~1
			}
		}));

		/// <summary>
		///  机头俯仰度
		/// </summary>		
		public float Pitch
		{
			get { return (float)GetValue(PitchProperty); }
			set { SetValue(PitchProperty, value); }
		}

		/// <summary>
		///  机头偏航
		/// </summary>
		public static readonly DependencyProperty YawProperty = DependencyProperty.Register("Yaw", typeof(float),
		typeof(AttitudeView), new PropertyMetadata(0f, (s, e) =>
		{
			var display = s as AttitudeView;
			if (display != null)
			{
				float val = (float)e.NewValue;
				if (val != display.YawRotateTransform.Angle)
				{
					// Negated like roll, so the stored angle is the opposite of the yaw value.
					display.YawRotateTransform.Angle = -val;
				}
			}
		}));

		/// <summary>
		///  机头偏航
		/// </summary>		
		public float Yaw
		{
			get { return (float)GetValue(YawProperty); }
			set { SetValue(YawProperty, value); }
		}

		public AttitudeView()
		{
			Steering = 1500;
			Advance = 1500;
			this.InitializeComponent();
		}
	}
}
