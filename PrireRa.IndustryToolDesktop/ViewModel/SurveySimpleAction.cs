/*
 * Builds a circular survey route around the map centre and sends it to the selected copter. The
 * route's point count and radius come from two adjustable parameters, and the result stays on the
 * map until the flight ends or is cancelled. AddMission turns the map centre into a ring of WGS84
 * points and hands them to the mission collection. SurveyGrid_ChildrenChanged keeps
 * CurrentWayLine.SubItems and the map markers in step with that collection. ExecuteMission asks
 * for the route to be written through the messenger, and OnWritedWayLineDone handles the reply.
 * Copter mode events, deselection or CancelMission then call ClearAndReset, which removes the map
 * elements and returns StepIndex to 0.
 */
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.Http.Common;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using PrireRa.SoftwareRegister.Framework;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// StepIndex 0 is the state before a ring has been added, and 1 is the state after AddMission
    /// has placed one on the map.
    /// </summary>
    public class SurveySimpleAction : SimpleWaypointActionViewModelBase
	{
		/// <summary>
		/// Looked up by name when the control loads; the Enter command moves keyboard focus onto
		/// it, and does nothing while it is still null.
		/// </summary>
		private TextBox _transferFocusTextBox;
		/// <summary>
		/// Defaults to 4 points, within the range 3 to 30 set in the constructor; CreateWpCircle
		/// truncates the value to an int.
		/// </summary>
		private ParamModel _PointCount;
		/// <summary>
		/// Ring radius in metres, since CreateWpCircle divides it by the Earth radius 6,371,000 m;
		/// it defaults to 30 within the range 2 to 100.
		/// </summary>
		private ParamModel _Radius;
		private bool _IsCancelButtonEnabled;
		private bool _IsShowBottonBtn;
		private int _StepIndex;
		private readonly SurveyGridMissionExCollection _missionExCollection;
		private ICommand _UserControlLoadedCommand;
		private ICommand _EnterCommand;
		private ICommand _IncreaseParamValueCommand;
		private ICommand _DecreaseParamValueCommand;
		private ICommand _AddCommand;
		private ICommand _ExecuteCommand;
		private ICommand _CancelCommand;
		public ParamModel PointCount
		{
			get
			{
				return _PointCount;
			}
			set
			{
				Set("PointCount", ref _PointCount, value);
			}
		}
		public ParamModel Radius
		{
			get
			{
				return _Radius;
			}
			set
			{
				Set("Radius", ref _Radius, value);
			}
		}
		public int StepIndex
		{
			get
			{
				return _StepIndex;
			}
			set
			{
				Set("StepIndex", ref _StepIndex, value);
				// The bottom buttons are shown only after a ring exists, so any non-zero step
				// shows them.
				if (StepIndex == 0)
				{
					IsShowBottonBtn = false;
				}
				else
				{
					IsShowBottonBtn = true;
				}
			}
		}
		public bool IsShowBottonBtn
		{
			get
			{
				return _IsShowBottonBtn;
			}
			set
			{
				Set("IsShowBottonBtn", ref _IsShowBottonBtn, value);
			}
		}
		public bool IsCancelButtonEnabled
		{
			get
			{
				return _IsCancelButtonEnabled;
			}
			set
			{
				Set("IsCancelButtonEnabled", ref _IsCancelButtonEnabled, value);
			}
		}
		public SurveyGridMissionExCollection MissionExCollection => _missionExCollection;
		public ICommand UserControlLoadedCommand
		{
			get
			{
				return _UserControlLoadedCommand ?? (_UserControlLoadedCommand = new RelayCommand<FrameworkElement>(OnUserControlLoaded, false));
			}
		}
		public ICommand EnterCommand
		{
			get
			{
				return _EnterCommand ?? (_EnterCommand = new RelayCommand<UIElement>(OnEnter, false));
			}
		}
		public ICommand IncreaseParamValueCommand
		{
			get
			{
				// Changes the value by 1 on whichever ParamModel is bound to the clicked element;
				// it does nothing when the DataContext is not a ParamModel.
				return _IncreaseParamValueCommand ?? (_IncreaseParamValueCommand = new RelayCommand<FrameworkElement>(delegate(FrameworkElement e)
				{
					LogHelper.MainLog.Debug("Increase ParamValue");
					if (e.DataContext is ParamModel paramModel2)
					{
						paramModel2.Value += 1f;
					}
				}, false));
			}
		}
		public ICommand DecreaseParamValueCommand
		{
			get
			{
				return _DecreaseParamValueCommand ?? (_DecreaseParamValueCommand = new RelayCommand<FrameworkElement>(delegate(FrameworkElement e)
				{
					LogHelper.MainLog.Debug("Decrease ParamValue");
					if (e.DataContext is ParamModel paramModel2)
					{
						paramModel2.Value -= 1f;
					}
				}, false));
			}
		}
		public ICommand AddCommand
		{
			get
			{
				return _AddCommand ?? (_AddCommand = new RelayCommand(AddMission, false));
			}
		}
		public ICommand ExecuteCommand
		{
			get
			{
				return _ExecuteCommand ?? (_ExecuteCommand = new RelayCommand(ExecuteMission, false));
			}
		}
		public ICommand CancelCommand
		{
			get
			{
				return _CancelCommand ?? (_CancelCommand = new RelayCommand(CancelMission, false));
			}
		}
		/// <summary>
		/// Subscribes to the collection and to two messenger messages; Dispose must undo each of
		/// these subscriptions.
		/// </summary>
		public SurveySimpleAction()
		{
			_PointCount = new ParamModel
			{
				MinValue = 3f,
				MaxValue = 30f,
				Value = 4f
			};
			_Radius = new ParamModel
			{
				MinValue = 2f,
				MaxValue = 100f,
				Value = 30f
			};
			_missionExCollection = new SurveyGridMissionExCollection
			{
				ScanDirection = 6
			};
			MissionExCollection.ChildrenChanged += SurveyGrid_ChildrenChanged;
			base.MessengerInstance.Register(this, delegate(WritedWayLineDoneMvvmMsg e)
			{
				OnWritedWayLineDone(e);
			});
			base.MessengerInstance.Register(this, delegate(SelectedCopterModelsChangedMvvmMsg e)
			{
				OnSelectedCopterModelsChanged(e);
			});
			// Gives CurrentWayLine a drawable route, which AddMission adds to the map markers and
			// the reset removes again.
			CurrentWayLine.Route = new AirlineGMapRoute(2.0, LINE_BRUSH, 1.0, CurrentWayLine);
		}
		/// <summary>
		/// Copter events are unsubscribed here as well, because they are only removed otherwise
		/// when a reset runs.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			MissionExCollection.ChildrenChanged -= SurveyGrid_ChildrenChanged;
			if (CopterModel != null && CopterModel.Copter != null)
			{
				UnregisterEventForCopter(CopterModel.Copter);
			}
			base.MessengerInstance.Unregister(this);
		}
		public override void ClearAndReset()
		{
			ClearAndResetInner();
		}
		public override void OnLoadUI()
		{
		}
		public override void OnUnloadUI()
		{
		}
		/// <summary>
		/// Removes the preview ring and the route from the map and stops listening to the copter.
		/// The step and buttons return to their initial state only when bResetStepIndex is true,
		/// and every call in this class uses that default.
		/// </summary>
		private void ClearAndResetInner(bool bResetStepIndex = true)
		{
			MyGMapControl mapView = CopterModel?.CopterMapContext.MapView;
			if (mapView != null)
			{
				MissionExCollection.RemoveAttachElementsFromMap(mapView, false);
				mapView.Markers.Remove(CurrentWayLine.Route);
			}
			if (CopterModel != null && CopterModel.Copter != null)
			{
				UnregisterEventForCopter(CopterModel.Copter);
			}
			if (bResetStepIndex)
			{
				StepIndex = 0;
				IsExecuteButtonEnabled = true;
				IsCancelButtonEnabled = false;
			}
		}
		private void RefreshMarkerFromMap(PointLatLng centerPoint)
		{
			IEnumerable<PointLatLng> wayPointLoop = CreateWpCircle(centerPoint, (int)PointCount.Value, Radius.Value);
			MissionExCollection.RefreshControlBars(wayPointLoop, true);
		}
		/// <summary>
		/// Uses the great-circle destination formula, where angle is a bearing clockwise from north
		/// and radius/6.371E+06 is the angular distance. For 4 points, step is 90, so bearings 0,
		/// 90, 180 and 270 are yielded and the loop stops at 360. At latitude 0 with a 30 m radius,
		/// the first point lies about 0.00027 degrees north of the centre.
		/// </summary>
		private IEnumerable<PointLatLng> CreateWpCircle(PointLatLng mouseDownEnd, int pointCount = 3, float radius = 2f, int direction = 1, int startangle = 0)
		{
			double angle = startangle;
			float step = 360f / pointCount;
			if (direction == -1)
			{
				angle += 360.0;
				step *= -1f;
			}
			while (angle < startangle + 360 && angle >= 0.0)
			{
				double latRad = Math.Asin(Math.Sin(mouseDownEnd.Lat * (Math.PI / 180.0)) * Math.Cos(radius / 6.371E+06f) + Math.Cos(mouseDownEnd.Lat * (Math.PI / 180.0)) * Math.Sin(radius / 6.371E+06f) * Math.Cos(angle * (Math.PI / 180.0)));
				double lngRad = mouseDownEnd.Lng * (Math.PI / 180.0) + Math.Atan2(Math.Sin(angle * (Math.PI / 180.0)) * Math.Sin(radius / 6.371E+06f) * Math.Cos(mouseDownEnd.Lat * (Math.PI / 180.0)), Math.Cos(radius / 6.371E+06f) - Math.Sin(mouseDownEnd.Lat * (Math.PI / 180.0)) * Math.Sin(latRad));
				// 57.2957… is 180/π, which converts the radian results back to degrees.
				yield return new PointLatLng(latRad * 57.29577951308232, lngRad * 57.29577951308232);
				angle += step;
			}
		}
		/// <summary>
		/// Called only after a successful write, so the copter is watched only while the survey
		/// flight is active.
		/// </summary>
		private void RegisterEventForCopter(ICopter copter)
		{
			if (copter != null)
			{
				copter.ModeChanged += Copter_ModeChanged;
				copter.PropertyChanged += Copter_PropertyChanged;
			}
		}
		private void UnregisterEventForCopter(ICopter copter)
		{
			if (copter != null)
			{
				copter.ModeChanged -= Copter_ModeChanged;
				copter.PropertyChanged -= Copter_PropertyChanged;
			}
		}
		/// <summary>
		/// Mirrors collection changes into CurrentWayLine and the map. The flag marks the last item
		/// across removals and additions, so the route is rebuilt once during the loops rather than
		/// per item. For example, with 2 removed and 3 added, the total is 5 and the flag is true
		/// only when num is 4, which is the third added item.
		/// </summary>
		private void SurveyGrid_ChildrenChanged(object sender, MissionExCollectionBase.ChildrenChangedEventArgs e)
		{
			var gMapControl = CopterModel.CopterMapContext.CopterMarker.Map;
			var wayLine = CurrentWayLine;
			if (wayLine != null)
			{
				int num = 0;
				int num2 = (e.AddedItems != null) ? e.AddedItems.Count : 0;
				int num3 = (e.RemovedItems != null) ? e.RemovedItems.Count : 0;
				if (e.RemovedItems != null)
				{
					for (int i = 0; i < e.RemovedItems.Count; i++)
					{
						bool flag = num == num2 + num3 - 1;
						CurrentWayLine.SubItems.Remove(e.RemovedItems[i]);
						gMapControl.Markers.Remove(e.RemovedItems[i].GMapMarker);
						if (flag)
						{
							WayLineHelper.RefreshRoute(wayLine);
						}
						num++;
					}
				}
				if (e.AddedItems != null)
				{
					foreach (MissionEx addedItem in e.AddedItems)
					{
						bool flag = num == num2 + num3 - 1;
						CurrentWayLine.SubItems.Add(addedItem);
						double lat = addedItem.Latitude;
						double lng = addedItem.Longitude;
						// Item coordinates stay in WGS84, and only the marker position is
						// converted to GCJ02 for display on the map.
						MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
						addedItem.GMapMarker = new WpGMapMarker(new PointLatLng(lat, lng));
						gMapControl.Markers.Add(addedItem.GMapMarker);
						if (flag)
						{
							WayLineHelper.RefreshRoute(wayLine);
						}
						num++;
					}
				}
				// Recomputes every marker position from the current item coordinates, which also
				// covers items that moved without being added or removed.
				foreach (MissionEx item in MissionExCollection)
				{
					double lat2 = item.Latitude;
					double lng2 = item.Longitude;
					MyGMapControl.ConverterLatLng(ref lat2, ref lng2, GpsDataType.WGS84, GpsDataType.GCJ02);
					if (item.GMapMarker != null)
					{
						item.GMapMarker.Position = new PointLatLng(lat2, lng2);
					}
					else
					{
						item.GMapMarker = new WpGMapMarker(new PointLatLng(lat2, lng2));
					}
				}
				if (e.IsDesiredToRefreshWaylineRoute)
				{
					WayLineHelper.RefreshRoute(wayLine);
				}
				// Distance and flight time are recalculated after every change, so they always
				// describe the current ring.
				CurrentWayLine.Stretch = WayLineHelper.CalWayPointsStretch(CurrentWayLine, out TimeSpan timeSpan);
				CurrentWayLine.Timespan = timeSpan;
			}
		}
		private void Copter_ModeChanged(object sender, ValueChangedEventArgs<FlightMode> e)
		{
			// Any change away from AUTO ends the survey, whatever the new mode is.
			if (e.OldValue == FlightMode.AUTO)
			{
				CopterModel.IsInSurveyMode = false;
				ClearAndReset();
			}
		}
		private void Copter_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "InnerMode")
			{
				EHCopter eHCopter = sender as EHCopter;
				// A switch to auto-landing while still in AUTO also counts as the survey ending.
				if (eHCopter != null && eHCopter.Mode == FlightMode.AUTO && eHCopter.InnerMode == InnerMode.Auto_Land)
				{
					CopterModel.IsInSurveyMode = false;
					ClearAndReset();
				}
			}
		}
		private void OnWritedWayLineDone(WritedWayLineDoneMvvmMsg e)
		{
			// The messenger broadcasts to every instance, so only replies to this object's own
			// request for its current copter are handled.
			if (e.RequestSender == this && e.SrcCopterModel == CopterModel)
			{
				if (e.IsSucceeded == WriteState.Succeed)
				{
					// On success the editable preview is removed from the map and the copter is
					// watched for the end of the flight, and Cancel becomes available.
					MyGMapControl mapView = CopterModel.CopterMapContext.MapView;
					if (mapView != null)
					{
						MissionExCollection.RemoveAttachElementsFromMap(mapView, false);
						mapView.Markers.Remove(CurrentWayLine.Route);
					}
					if (CopterModel != null && CopterModel.Copter != null)
					{
						RegisterEventForCopter(CopterModel.Copter);
					}
					IsCancelButtonEnabled = true;
					e.SrcCopterModel.IsInSurveyMode = true;
				}
				else
				{
					IsExecuteButtonEnabled = true;
					e.SrcCopterModel.IsInSurveyMode = false;
                    // Invoke runs the message box on the UI thread and blocks this handler until
                    // that thread has processed it.
                    DispatcherHelper.UIDispatcher.Invoke(delegate
                    {
                        PrireRaMessageBox.Show(App.LangMgr.GetResource("task_fail"),"",
                        PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information);
                    });
				}
			}
		}
		private void OnSelectedCopterModelsChanged(SelectedCopterModelsChangedMvvmMsg e)
		{
			// A copter that is no longer selected loses its ring and returns to step 0.
			if (!e.SelectedCopterModels.Contains(CopterModel))
			{
				ClearAndResetInner();
			}
		}
		private static class MathHelper
		{
			public static double Degrees(double rad)
			{
				return rad * 57.29577951308232;
			}

			public static double Radians(double deg)
			{
				return deg * 0.017453292519943295;
			}

			/// <summary>
			/// Linear rescaling, for example Map(5, 0, 10, 0, 100) gives 50; equal in_min and
			/// in_max divide by zero.
			/// </summary>
			public static double Map(double x, double in_min, double in_max, double out_min, double out_max)
			{
				return (x - in_min) * (out_max - out_min) / (in_max - in_min) + out_min;
			}
		}

		private void OnUserControlLoaded(FrameworkElement e)
		{
			_transferFocusTextBox = e.FindName("TransferFocusTextBox") as TextBox;
		}

		private void OnEnter(UIElement e)
		{
			LogHelper.MainLog.Debug("Enter command executed");
			_transferFocusTextBox?.Focus();
		}

		/// <summary>
		/// The ring is centred on the current map position, and the route marker is added before
		/// the collection is refreshed. Afterwards the cover mask is made editable and the control
		/// bars and anchors are shown, so the user can adjust the ring before executing.
		/// </summary>
		private void AddMission()
		{
			var gMapControl = CopterModel.CopterMapContext.CopterMarker.Map;
			gMapControl.Markers.Add(CurrentWayLine.Route);
			RefreshMarkerFromMap(gMapControl.Position);
			CurrentWayLine.Stretch = WayLineHelper.CalWayPointsStretch(CurrentWayLine, out TimeSpan timeSpan);
			CurrentWayLine.Timespan = timeSpan;
			MissionExCollection.AddAttachElementsToMap(gMapControl, false);
			if (MissionExCollection.CoverMask.Shape != null)
			{
				MissionExCollection.CoverMask.Shape.Opacity = 1.0;
				MissionExCollection.CoverMask.Shape.IsEnabled = true;
			}
			if (MissionExCollection.ControlBars.Count > 0)
			{
				foreach (GMapMarker item in MissionExCollection.ControlBars)
				{
					item.Shape.Visibility = Visibility.Visible;
				}
			}
			if (MissionExCollection.AddAnchors.Count > 0)
			{
				foreach (GMapMarker addAnchor in MissionExCollection.AddAnchors)
				{
					addAnchor.Shape.Visibility = Visibility.Visible;
				}
			}
			IsExecuteButtonEnabled = true;
			IsCancelButtonEnabled = false;
			StepIndex = 1;
		}
        /// <summary>
        /// Execute stays disabled until OnWritedWayLineDone reports the outcome. A failed write
        /// re-enables it there.
        /// </summary>
        private void ExecuteMission()
		{
			IsExecuteButtonEnabled = false;
			WayLine wayLine = new WayLine();
			foreach (MissionEx subItem in CurrentWayLine.SubItems)
			{
				// The message carries the items returned by CopyMissionEx instead of the SubItems
				// of CurrentWayLine itself.
				MissionEx item = CopyMissionEx(subItem);
				wayLine.SubItems.Add(item);
			}
			// The message asks the receiver to hover the copter before writing and to start the
			// route automatically once the write is done.
			base.MessengerInstance.Send(new TryWritingWayLineFromSimpleActionMvvmMsg
			{
				Source = this,
				TargetCopterModel = CopterModel,
				Wayline = wayLine,
				TryHoverBeforeWriting = true,
				IsDoneThenAutoExecute = true
			});
			// The ring is dimmed to opacity 0.7 and locked, and its handles are hidden, so it
			// cannot be edited during the write.
			if (MissionExCollection.CoverMask.Shape != null)
			{
				MissionExCollection.CoverMask.Shape.Opacity = 0.7;
				MissionExCollection.CoverMask.Shape.IsEnabled = false;
			}
			if (MissionExCollection.ControlBars.Count > 0)
			{
				foreach (GMapMarker item2 in MissionExCollection.ControlBars)
				{
					item2.Shape.Visibility = Visibility.Hidden;
				}
			}
			if (MissionExCollection.ControlBars.Count > 0)
			{
				foreach (GMapMarker addAnchor in MissionExCollection.AddAnchors)
				{
					addAnchor.Shape.Visibility = Visibility.Hidden;
				}
			}
		}
		/// <summary>
		/// Hover is awaited before the monitor stops and the map is reset; a null copter skips only
		/// the hover step.
		/// </summary>
		private async void CancelMission()
		{
            var copterModel = CopterModel;
            if (copterModel != null)
            {
                ICopter copter = copterModel.Copter;
                if (copter != null)
                {
                    await copter.HoverAsync();
                }
                copterModel.MissionQueueManager?.StopMonitor();
                copterModel.IsInSurveyMode = false;
                ClearAndReset();
            }
        }
	}
}
