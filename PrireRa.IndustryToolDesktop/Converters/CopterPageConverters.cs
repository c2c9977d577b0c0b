/*
 * WPF binding converters for a copter control page that turn flight, calibration, registration and
 * image values into Visibility, alignment, brushes, images, text, booleans and numbers. The
 * multi-value converters check the count and runtime type of each bound value in a fixed order and
 * fall back to Hidden, an empty string or false when any check fails, so the XAML binding order
 * must match the index order read here. Some single-value converters unbox directly and throw on a
 * wrong type. Takeoff gating also reads SystemEnvir.MinSatCountToTakeOff, and text and brushes
 * come from App.LangMgr and application resources.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Helpers;

using PrireRa.IndustryToolDesktop.Views; 

namespace PrireRa.IndustryToolDesktop.Converters
{

	/// <summary>
	/// Decides whether the unlock button shows. It expects twelve values in order: RC flag, auth
	/// flag, service-enterprise-bind flag, arm state, device-ready flag, two satellite counts, two
	/// horizontal velocities, RTK index, copter model and ap type.
	/// </summary>
	class ShowUnlockButtonConverter : OneWayMultiValueConverter
	{
		public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// Any other value count, or any value of the wrong type below, falls through to
			// Hidden.
			if (values.Length == 12)
			{
				object temp1 = values[0];
				object temp2;
				object temp3;
				object temp4;
				object temp5;
				object temp6;
				object temp7;
				object temp8;
				object temp9;
				object temp10;
				object temp11;
				object temp12;
				if (temp1 is bool)
				{
					var WithRC = (bool)temp1;
					temp2 = values[1];
					if (temp2 is bool)
					{
						var WithAuth = (bool)temp2;
						temp3 = values[2];
						if (temp3 is bool)
						{
							var IsServiceEnterpriseBind = (bool)temp3;
							temp4 = values[3];
							if (temp4 is ArmStateType)
							{
								var State = (ArmStateType)temp4;//ArmState==false时可能是ArmState.Safed也可能是ArmState.Disarmed1,向下兼容
								temp5 = values[4];
								if (temp5 is bool)
								{
									var DevReady = (bool)temp5;
									temp6 = values[5];
									if (temp6 is byte)
									{
										var VisSats = (byte)temp6;
										temp7 = values[6];
										if (temp7 is byte)
										{
											var GpsSatelliteNumberGnss1 = (byte)temp7;
											temp8 = values[7];
											if (temp8 is float)
											{
												var hvel = (float)temp8;
												temp9 = values[8];
												if (temp9 is float)
												{
													var hvelGnss1 = (float)temp9;
													temp10 = values[9];
													if (temp10 is int)
													{
														var SelectedRTKIndex = (int)temp10;
														temp11 = values[10];
														if (temp11 is PrireRaCopterType)
														{
															var CopterModel = (PrireRaCopterType)temp11;
															temp12 = values[11];
															if (temp12 is ApType)
															{
																var apType = (ApType)temp12;
																// An RTK index of 1 selects the Gnss1 satellite
																// count and velocity. Every other index, including 0
																// or -1, uses VisSats and hvel.
																byte currentSats = SelectedRTKIndex == 1 ? GpsSatelliteNumberGnss1 : VisSats;
																float currentVel = SelectedRTKIndex == 1 ? hvelGnss1 : hvel;
																// Shows only if not enterprise-bound, no RC,
																// authorized, DISARMED and not DevReady, and the
																// satellite gate passes. Because && binds tighter
																// than ||, any one clause passes: EH216S with 9+,
																// EH216H with 10+, ap B with 14+, velocity at most
																// 0.06 with Min-2 or more, or Min or more. With Min
																// at 12, another model with 10 satellites passes at
																// velocity 0.05 but fails at 0.1.
																return !IsServiceEnterpriseBind && !WithRC && WithAuth && State == ArmStateType.DISARMED
																	&& ((CopterModel == PrireRaCopterType.EH216S && currentSats >= 9 || (CopterModel == PrireRaCopterType.EH216H && currentSats >= 10 ||
																   apType == ApType.B && currentSats >= 14 || (currentVel <= 0.06 && currentSats >= SystemEnvir.MinSatCountToTakeOff - 2 || currentSats >= SystemEnvir.MinSatCountToTakeOff))) && !DevReady)
																	  ? Visibility.Visible : Visibility.Hidden;
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return Visibility.Hidden;
		}
	}

	/// <summary>
	/// The converter parameter picks the mode: "NextButton", "CompleteVisibility" or
	/// "FailVisibility". Any other parameter gives Hidden.
	/// </summary>
	internal class StepStateToVisibilityConverter : OneWayMultiValueConverter
	{
		public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// A null parameter leads to the three-value branch, which matches no mode name and
			// returns Hidden.
			var para = parameter != null ? parameter.ToString() : null;
			if ("NextButton" == para)
			{
				// The NextButton mode binds one value and shows on Error or Result.
				if (values.Length == 1 && values[0] is CompassCalibrationStepState)
				{
					var state = (CompassCalibrationStepState)values[0];
					return state == CompassCalibrationStepState.Error || state == CompassCalibrationStepState.Result ? Visibility.Visible : Visibility.Hidden;
				}
			}
			else
			{
				// The other modes need three values: step state, gimbal-finished flag and
				// IMU-finished flag.
				if (values.Length == 3 && values[0] is CompassCalibrationStepState && values[1] is bool && values[2] is bool)
				{
					var state = (CompassCalibrationStepState)values[0];
					var GymbalCalibrateFinish = (bool)values[1];
					var IMUCalibrateFinish = (bool)values[2];
					if ("CompleteVisibility" == para)
					{
						// Complete shows at Result only when the IMU finished and the gimbal did
						// not. With both finished, neither this nor Fail shows.
						return !GymbalCalibrateFinish && IMUCalibrateFinish && state == CompassCalibrationStepState.Result ? Visibility.Visible : Visibility.Hidden;
					}
					else if ("FailVisibility" == para)
					{
						// Fail shows on Error, or at Result when neither calibration finished.
						return state == CompassCalibrationStepState.Error || (state == CompassCalibrationStepState.Result && !GymbalCalibrateFinish && !IMUCalibrateFinish) ? Visibility.Visible : Visibility.Hidden;
					}
				}
			}
			return Visibility.Hidden;
		}
	}
	public class ApTypeToRotateConverter : OneWayValueConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Returns a boxed int angle: 180 for ap B, 0 for any other ap type. A null or
			// non-ApType value throws when unboxed.
			return (ApType)value == ApType.B ? 180 : 0;
		}
	}



	public class BytesToVisibilityConverter : OneWayValueConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var values = (byte[])value;
			// The parameter is an index string. For example, "2" reads values[2]. A non-numeric
			// parameter throws FormatException, and an index past the array end throws
			// IndexOutOfRangeException.
			int index = int.Parse((string)parameter);
			// Only a byte equal to 1 shows the element. Zero, 2 or any other value collapses it,
			// so it takes no layout space.
			if (1 == values[index])
			{
				return Visibility.Visible;
			}
			else
			{
				return Visibility.Collapsed;
			}
		}
	}
	public class ApTypeToVisibilityConverter : OneWayValueConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var vis = Visibility.Hidden;
			if (value is ApType)
			{
				var apValue = (ApType)value;
				if (parameter is string)
				{
					// The parameter lists enum names separated by '|'. With "B|C", ap B or C is
					// visible. Matching is exact and case-sensitive against the enum name, and a
					// non-string parameter leaves the result Hidden.
					var apStr = parameter.ToString().Split('|');
					var commStr = apValue.ToString();
					return apStr.Any(x => x == commStr) ? Visibility.Visible : Visibility.Hidden;
				}
			}
			return vis;
		}
	}

	/// <summary>
	/// A two-way converter between an enum and an integer index, such as a selected index.
	/// </summary>
	public class EnumTypeToIndexConverter : System.Windows.Data.IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Unboxing works for a boxed int or an enum with int as its underlying type. Other
			// types throw.
			return (int)value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Turns the index back into a CompassCalibrationStepState, whatever enum was converted
			// forward.
			return (CompassCalibrationStepState)value;
		}
	}

	public class FlightPlanProgressConverter : OneWayMultiValueConverter
	{
		public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values.Length == 2 && values[0] is double && values[1] is double)
			{
				var finished = (double)values[0];
				var total = (double)values[1];
				// The "#" format rounds to a whole number and prints nothing for zero. 3 of 8
				// gives 37.5 and "38%", while 0 finished gives just "%". A zero total yields a
				// non-finite double instead of an exception.
				return string.Format("{0:#}%", finished / total * 100);
			}
			// Formatting 0 with "#" also produces "%", not "0%".
			return string.Format("{0:#}%", 0);
		}
	}

	public class GPSLocFormatConverter : OneWayMultiValueConverter
	{
		public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values.Length == 2 && values[0] is double && values[1] is double)
			{
				var longitude = (double)values[0];
				var latitude = (double)values[1];
				// If either coordinate is exactly 0, the result is an empty string, even if the
				// other coordinate is valid.
				if (longitude != 0 && latitude != 0)
				{
					// Values print with their sign and current-culture formatting, not the culture
					// argument, so -120.5 becomes "-120.5°W".
					return string.Format("{0}°{1} {2}°{3}", longitude, longitude >= 0 ? "E" : "W", latitude, latitude >= 0 ? "N" : "S");
				}
			}
			return string.Empty;
		}
	}


	public class IsEnabledForRegisterTextBoxCovnerter : OneWayMultiValueConverter
	{
		public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values.Length == 2 && values[0] is bool && values[1] is PrireRa.SoftwareRegister.Framework.RegisterErrorCode)
			{
				var registered = (bool)values[0];
				var errCode = (PrireRa.SoftwareRegister.Framework.RegisterErrorCode)values[1];
				// The text box stays enabled until registration is done and the last code is
				// RegisterSucceed.
				return !registered && errCode != PrireRa.SoftwareRegister.Framework.RegisterErrorCode.RegisterSucceed;

			}
			return false;
		}
	}
	public class MissionExStateToVerticalAlignmentConverter : OneWayValueConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A non-MissionExStateType value throws when unboxed. States not listed below keep
			// Stretch.
			var value2 = (MissionExStateType)value;
			var width = VerticalAlignment.Stretch;
			switch (value2)
			{
				// Not yet reached or still approaching aligns to the top.
				case MissionExStateType.NotArrived:
				case MissionExStateType.Arriving:

					width = VerticalAlignment.Top;
					break;
				// At the point, or an aborted approach, aligns to the center.
				case MissionExStateType.Arrived:
				case MissionExStateType.ArrivingAbort:

					width = VerticalAlignment.Center;
					break;
				// Left or aborted aligns to the bottom.
				case MissionExStateType.Left:
				case MissionExStateType.Abort:

					width = VerticalAlignment.Bottom;
					break;
			}

			return width;
		}
	}
	/// <summary>
	/// 图片显示转化器。
	/// Tag:图片显示;字节数组
	/// </summary>
	public class BufferToBitmapSourceConverter : OneWayValueConverter
	{
		/// <inheritdoc/>
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is byte[] buffer)
			{
				// The stream is not disposed here, because the BitmapImage reads it as its
				// StreamSource.
				System.IO.MemoryStream ms = new System.IO.MemoryStream(buffer);

				System.Windows.Media.Imaging.BitmapImage bg = new System.Windows.Media.Imaging.BitmapImage();
				// StreamSource must be set between BeginInit and EndInit. Nothing here catches
				// decoding errors from EndInit on a bad or empty buffer.
				bg.BeginInit();
				ms.Seek(0, System.IO.SeekOrigin.Begin);
				bg.StreamSource = ms;
				bg.EndInit();

				// Freezing makes the image immutable and usable from threads other than the one
				// that created it.
				bg.Freeze();
				return bg;
			}
			// Any non-byte[] value, including null, gives no image.
			return null;
		}
	}
	public class CountToBooleanConverter : OneWayValueConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is int)
			{
				// Positive counts give true. Zero, negatives and non-int values such as a long
				// give false.
				return (int)value > 0;
			}

			return false;
		}
	}
	public class FlightPlanResultToCopterImgConverter : OneWayValueConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A non-WorkResult value throws when unboxed. States not listed keep the white brush.
			var state = (Actions.WorkResult)value;
			var brush = Brushes.White;
			switch (state)
			{
				case Actions.WorkResult.Canceled:
					// TryFindResource returns null for a missing key, and "as" gives null if the
					// resource is not a SolidColorBrush, so the binding may receive null.
					brush = Application.Current.TryFindResource("GlyphError") as System.Windows.Media.SolidColorBrush;
					break;
				case Actions.WorkResult.WritedError:
				case Actions.WorkResult.Failed:
					brush = Application.Current.TryFindResource("GlyphError") as System.Windows.Media.SolidColorBrush;
					break;
				case Actions.WorkResult.Succeed:
				case Actions.WorkResult.Working:
					// Succeeded and still-working plans use the CopterWhiteImage brush.
					brush = Application.Current.TryFindResource("CopterWhiteImage") as System.Windows.Media.SolidColorBrush;
					break;

			}
			return brush;
		}
	}
	public class RegisterErrorCodeToImageConverter : OneWayValueConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is PrireRa.SoftwareRegister.Framework.RegisterErrorCode)
			{
				var errCode = (PrireRa.SoftwareRegister.Framework.RegisterErrorCode)value;
				// Each call builds a new BitmapImage from a pack URI into this assembly. Every
				// code except RegisterSucceed, including None, gets the error glyph.
				if (errCode == PrireRa.SoftwareRegister.Framework.RegisterErrorCode.RegisterSucceed)
				{
					return new System.Windows.Media.Imaging.BitmapImage(new Uri("/PrireRa.IndustryToolDesktop;component/Images/GlyphDone.png", UriKind.RelativeOrAbsolute));

				}
				else
				{
					return new System.Windows.Media.Imaging.BitmapImage(new Uri("/PrireRa.IndustryToolDesktop;component/Images/GlyphError.png", UriKind.RelativeOrAbsolute));
				}

			}
			// A value that is not a RegisterErrorCode gives no image.
			return null;
		}
	}
	internal class RegisterErrorCodeToTextConverter : OneWayValueConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is PrireRa.SoftwareRegister.Framework.RegisterErrorCode)
			{
				// Each listed code maps to a localized resource key from App.LangMgr.
				// RegisterSucceed uses "BindSuccess", and None or unlisted codes give an empty
				// string.
				switch ((PrireRa.SoftwareRegister.Framework.RegisterErrorCode)value)
				{
					case PrireRa.SoftwareRegister.Framework.RegisterErrorCode.WiFiConnectionFailed:
						return App.LangMgr.GetResource("RegisterErr_WiFiConnectionFailed");
					case PrireRa.SoftwareRegister.Framework.RegisterErrorCode.WiFiConnectionError:
						return App.LangMgr.GetResource("RegisterErr_WiFiConnectionError");
					case PrireRa.SoftwareRegister.Framework.RegisterErrorCode.RequestRegisteredFailed:
						return App.LangMgr.GetResource("RegisterErr_RequestRegisteredFailed");
					case PrireRa.SoftwareRegister.Framework.RegisterErrorCode.WiFiConnectionTimeOut:
						return App.LangMgr.GetResource("RegisterErr_WiFiConnectionTimeOut");
					case PrireRa.SoftwareRegister.Framework.RegisterErrorCode.RequestRegisteredTimeOut:
						return App.LangMgr.GetResource("RegisterErr_RequestRegisteredTimeOut");
					case PrireRa.SoftwareRegister.Framework.RegisterErrorCode.InfoGetFailed:
						return App.LangMgr.GetResource("RegisterErr_InfoGetFailed");
					case PrireRa.SoftwareRegister.Framework.RegisterErrorCode.AuthServeFailed:
						return App.LangMgr.GetResource("RegisterErr_AuthServeFailed");
					case PrireRa.SoftwareRegister.Framework.RegisterErrorCode.RegisterSucceed:
						return App.LangMgr.GetResource("BindSuccess");
					case PrireRa.SoftwareRegister.Framework.RegisterErrorCode.AuthServiceTimeout:
						return App.LangMgr.GetResource("RegisterErr_AuthServiceTimeout");
					case PrireRa.SoftwareRegister.Framework.RegisterErrorCode.None:
						return string.Empty;
					default:
						break;
				}
			}
			return string.Empty;
		}
	}


	public class ShowHoverButtonConverter : OneWayMultiValueConverter
	{
		/// <summary>
		/// Expects four values: a bool, flight mode, control-mode flag and height as float.
		/// </summary>
		public override object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value.Length == 4)
			{
				var temp1 = value[0];

				// The first value is only type-checked. Its value does not affect the result.
				if (temp1 is bool)
				{
					temp1 = value[1];
					if (temp1 is FlightMode)
					{
						var flightMode = (FlightMode)temp1;
						temp1 = value[2];
						if (temp1 is bool)
						{
							var isControlMode = (bool)temp1;
							temp1 = value[3];
							if (temp1 is float)
							{
								var CopterHeight = (float)temp1;

								// True for Fly, directional moves or PlanningTask, or OneKeyFly at
								// 8 or higher.
								var temp = flightMode == FlightMode.Fly || (flightMode == FlightMode.OneKeyFly && CopterHeight >= 8)
									|| (flightMode == FlightMode.Left || flightMode == FlightMode.Right || flightMode == FlightMode.Backward || flightMode == FlightMode.Forward)
									|| flightMode == FlightMode.PlanningTask;
								// True for any mode other than Land, Done or Unkonw.
								var flag = flightMode != FlightMode.Land && flightMode != FlightMode.Done && flightMode != FlightMode.Unkonw;
								var flightHover = (temp && CopterHeight > 38) || flag;
								// Shows in control mode when the height is over 38 with a
								// qualifying mode, or the mode is not Land, Done or Unkonw. Land
								// at height 50 gives false for both, so Hidden.
								return isControlMode && flightHover ? Visibility.Visible : Visibility.Hidden;
							}
						}
					}
				}
			}
			return Visibility.Hidden;
		}
	}

	public class ShowLandButtonConverter : OneWayMultiValueConverter
	{
		/// <summary>
		/// Expects nine values in order: ap type, copter type, flight mode, inner mode, ground-net
		/// flag, copter state, control-mode flag, height and guidance-ex flag.
		/// </summary>
		public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values.Length == 9)
			{
				object value = values[0];
				if (value is ApType)
				{
					var apType = (ApType)value;
					value = values[1];
					if (value is PrireRaCopterType)
					{
						var copterType = (PrireRaCopterType)value;
						value = values[2];
						if (value is FlightMode)
						{
							var flightMode = (FlightMode)value;
							value = values[3];
							if (value is InnerMode)
							{
								var innerMode = (InnerMode)value;
								value = values[4];
								if (value is bool)
								{
									var groundNetOn = (bool)value;
									value = values[5];
									if (value is CopterState)
									{
										var state = (CopterState)value;
										value = values[6];
										if (value is bool)
										{
											var isControlMode = (bool)value;
											value = values[7];
											if (value is float)
											{
												var copterHeight = (float)value;
												value = values[8];
												if (value is bool)
												{
													var isGuidanceModeEx = (bool)value;
													// The first show path applies only to the ap B and
													// EH216H pairing.
													var temp1 = apType == ApType.B && copterType == PrireRaCopterType.EH216H;
													// Return counts below only while the ap runs a grid
													// or multi task.
													var needShow = innerMode == InnerMode.ApExecutingGrid || innerMode == InnerMode.ApExecutingMulti;
													// OneKeyFly needs a height strictly over 8: 8 gives
													// false and 8.5 gives true. Forward counts only
													// while the ground net is on.
													var forwardHover = flightMode == FlightMode.Fly || (flightMode == FlightMode.OneKeyFly && copterHeight > 8) ||
														   flightMode == FlightMode.Left || flightMode == FlightMode.Right || flightMode == FlightMode.Backward
														  || flightMode == FlightMode.Hover || flightMode == FlightMode.TakeOff || (flightMode == FlightMode.Return && needShow) || (flightMode == FlightMode.Forward && groundNetOn);
													var temp2 = (isGuidanceModeEx == false && state != CopterState.Unknown) ||
														(isGuidanceModeEx == true && flightMode != FlightMode.Done);   //非引导飞到边界框，又被限制飞行(CopterState.Unknow),会飞回限制区外,所以不显示
													// Shows in control mode for ap B with EH216H in a
													// qualifying mode, or for ap C when temp2 holds. Any
													// other ap type gives Hidden.
													return isControlMode && (temp1 && forwardHover || apType == ApType.C && temp2) ? Visibility.Visible : Visibility.Hidden;
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return Visibility.Hidden;
		}
	}

	public class ShowResigerResultConverter : OneWayMultiValueConverter
	{
		public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values.Length == 2 && values[0] is bool && values[1] is bool)
			{
				var registering = (bool)values[0];
				var registered = (bool)values[1];

				// Shows only once registration is no longer in progress and succeeded.
				return (!registering && registered) ? Visibility.Visible : Visibility.Hidden;
			}
			return Visibility.Hidden;
		}
	}

	/// <summary>
	/// Define whether to show the return button.返航按钮显示转化器。
	/// Tag:控件显示控制;返航按钮
	/// </summary>
	public class ShowReturnButtonConverter : OneWayMultiValueConverter
	{
		/// <summary>
		/// Expects five values: two bools, control-mode flag, flight mode and height as float.
		/// </summary>
		public override object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value.Length == 5)
			{
				var temp1 = value[0];
				if (temp1 is bool)
				{
					// The first two values are only type-checked and then discarded.
					_ = (bool)temp1;
					temp1 = value[1];
					if (temp1 is bool)
					{
						_ = (bool)temp1;
						temp1 = value[2];
						if (temp1 is bool)
						{
							var isControlMode = (bool)temp1;
							temp1 = value[3];
							if (temp1 is FlightMode)
							{
								var flightMode = (FlightMode)temp1;
								temp1 = value[4];
								if (temp1 is float)
								{
									var CopterHeight = (float)temp1;
									var temp = flightMode == FlightMode.Fly || (flightMode == FlightMode.OneKeyFly && CopterHeight > 8)
										|| (flightMode == FlightMode.Left || flightMode == FlightMode.Right || flightMode == FlightMode.Backward || flightMode == FlightMode.Forward);

									// Shows in control mode when temp holds or the mode is not
									// Unkonw, Land or Done. Land gives Hidden, while OneKeyFly at
									// height 5 still gives Visible through the second clause.
									return isControlMode && (temp || !(flightMode == FlightMode.Unkonw || flightMode == FlightMode.Land || flightMode == FlightMode.Done)) ? Visibility.Visible : Visibility.Hidden;
								}
							}
						}
					}
				}
			}
			return Visibility.Hidden;
		}
	}
}
