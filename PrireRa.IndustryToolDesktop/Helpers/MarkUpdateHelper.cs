/*
 * Keeps a copter's map overlays in step with its telemetry and builds the marker and route shapes
 * used for them. UpdateSomeMarkers moves the copter marker and, once the fix is good enough, grows
 * a capped flight trail made of short route segments. It also accumulates distance on the
 * CopterModel. The context's FloughtTrail list and LastTrailPoint carry the trail state between
 * calls. RemoveFlightTrailsFromMap takes those segments off the map. CreateGmapRoute and
 * CreateDashGmapRoute style two-point routes, and CreateGmapMarker picks an image, anchor offset
 * and z-order per marker type.
 */
using PrireRa.Copters;
using PrireRa.Geography;
using PrireRa.IndustryToolDesktop.Actions;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace PrireRa.IndustryToolDesktop.Helpers
{
	public static class MarkUpdateHelper
	{
		/// <summary>
		/// Meant to be called on every telemetry update. It returns quietly if any link from model
		/// to copter marker is missing. Coordinates are converted from WGS84 to GCJ02 before use,
		/// so the marker, the trail and all distances here are in map coordinates.
		/// </summary>
		public static void UpdateSomeMarkers(this CopterModel copterModel)
		{
			if (copterModel == null)
			{
				return;
			}
			ICopter copter = copterModel.Copter;
			if (copter == null)
			{
				return;
			}
			CopterMapContext copterMapContext = copterModel.CopterMapContext;
			if (copterMapContext == null)
			{
				return;
			}
			CpGMapMarker copterMarker = copterMapContext.CopterMarker;
			if (copterMarker == null)
			{
				return;
			}
			double latitude = copter.Latitude;
			double longitude = copter.Longitude;
			MyGMapControl.ConverterLatLng(ref latitude, ref longitude, GpsDataType.WGS84, GpsDataType.GCJ02);
			copterMarker.Copter = copter;
			copterMarker.Position = new PointLatLng(latitude, longitude);
			// Satellite count of the receiver in use: GPSIndexInUsed 1 reads the second receiver,
			// and any other value reads the first. It stays 0 if that receiver is not in the list.
			byte b = 0;
			if (copter.GPSIndexInUsed == 1)
			{
				if (copter.GPSs.Count >= 2)
				{
					b = copter.GPSs[1].SatCount;
				}
			}
			else if (copter.GPSs.Count >= 1)
			{
				b = copter.GPSs[0].SatCount;
			}
			// The marker still moves, but the trail, distances and GuidedStretch are only touched
			// while unlocked, fully connected and with at least 10 satellites.
			if (!copter.IsUnlocked || !copter.IsAbsolutelyConnected || b < 10)
			{
				return;
			}
			if (copterMapContext.LastTrailPoint.HasValue)
			{
				PointLatLng value = copterMapContext.LastTrailPoint.Value;
				double num = MyGMapControl.CalcDistance(latitude, longitude, value.Lat, value.Lng);
				// Segments shorter than 2.0 are skipped and LastTrailPoint is kept, so small
				// jitter adds up until the copter has moved far enough from the last point.
				if (num >= 2.0)
				{
					PointLatLng pointLatLng = new PointLatLng(latitude, longitude);
					GMapRoute gMapRoute = CreateGmapRoute(copterMapContext.MapView, value, pointLatLng, Brushes.White, 2.0);
					if (gMapRoute != null)
					{
						copterMapContext.FloughtTrail.Add(gMapRoute);
						// Every segment is stored in FloughtTrail, but the flag toggles so only
						// every other one is added to the map.
						if (copterMapContext.IsShouldShowTrail)
						{
							copterMapContext.MapView.Markers.Add(gMapRoute);
							copterMapContext.IsShouldShowTrail = false;
						}
						else
						{
							copterMapContext.IsShouldShowTrail = true;
						}
						// The check runs after the add, so the list peaks at 100 and drops back to
						// 99: the 100th segment evicts the oldest one from the list and the map.
						if (copterMapContext.FloughtTrail.Count >= 100)
						{
							GMapRoute gMapRoute2 = copterMapContext.FloughtTrail[0];
							copterMapContext.FloughtTrail.RemoveAt(0);
							copterMapContext.MapView.Markers.Remove(gMapRoute2);
						}
						copterMapContext.LastTrailPoint = pointLatLng;
					}
					// Distance counts toward TotalStretch only when the copter is judged to be
					// flying. For an old FCS that means State is not Locked, and for a new FCS it
					// means Mode is not GUIDED.
					if ((!copter.IsNewFCS && copter.State != CopterState.Locked) || (copter.IsNewFCS && copter.Mode != FlightMode.GUIDED))
					{
						copterModel.TotalStretch += num;
					}
				}
			}
			else if ((!copter.IsNewFCS && copter.State != CopterState.Locked) || (copter.IsNewFCS && copter.Mode != FlightMode.GUIDED))
			{
				copterMapContext.LastTrailPoint = new PointLatLng(latitude, longitude);
			}
			GMapMarker targetMarker = copterMapContext.TargetMarker;
			// Distance from the copter to the target marker, refreshed only in AUTO mode.
			if (targetMarker != null && copter.Mode == FlightMode.AUTO)
			{
				copterModel.GuidedStretch = MyGMapControl.CalcDistance(latitude, longitude, targetMarker.Position.Lat, targetMarker.Position.Lng);
			}
		}

		/// <summary>
		/// Walks backwards and removes each stored segment from the map. The FloughtTrail list
		/// itself is not cleared.
		/// </summary>
		public static void RemoveFlightTrailsFromMap(this CopterMapContext context)
		{
			for (int num = context.FloughtTrail.Count - 1; num >= 0; num--)
			{
				GMapRoute item = context.FloughtTrail[num];
				context.MapView.Markers.Remove(item);
			}
		}

		/// <summary>
		/// Points the home-to-first-GoTo route at the first GoTo waypoint after firstTakeOffWp and
		/// at the copter's current position. HasLinkedHomeMarkToTakeOffMark is set even when no
		/// waypoint is found, so this runs at most once per context.
		/// </summary>
		public static void LinkCopterMakerToFirstGoToWpIfNeeded(this CopterModel copterModel, MissionEx firstTakeOffWp)
		{
			CopterMapContext copterMapContext = copterModel.CopterMapContext;
			if (copterMapContext == null || copterMapContext.HomeMarker == null || copterModel.MissionQueueManager == null || firstTakeOffWp == null || copterMapContext.HasLinkedHomeMarkToTakeOffMark)
			{
				return;
			}
			ObservableCollection<IMissionOnMap> subItems = copterModel.WayLine.SubItems;
			// IndexOf returns -1 when the take-off item is absent, so the scan then starts at
			// index 0 and covers the whole way line.
			for (int i = subItems.IndexOf(firstTakeOffWp) + 1; i < subItems.Count; i++)
			{
				MissionEx missionEx = null;
				MissionEx missionEx2 = subItems[i] as MissionEx;
				if (missionEx2 != null && missionEx2.Action is GoToAction)
				{
					missionEx = missionEx2;
				}
				else if (subItems[i] is MissionExCollectionBase missionExCollectionBase)
				{
					// For a nested collection, only its first GoTo mission is considered.
					MissionEx missionEx3 = ((IEnumerable<MissionEx>)missionExCollectionBase).FirstOrDefault((MissionEx x) => x.Action is GoToAction);
					if (missionEx3 != null)
					{
						missionEx = missionEx3;
					}
				}
				if (missionEx == null)
				{
					continue;
				}
				GMapRoute trail = copterMapContext.TrailFromHomeToFirstGoToWp;
				if (trail == null)
				{
					continue;
				}
				double latitude = missionEx.Latitude;
				double longitude = missionEx.Longitude;
				MyGMapControl.ConverterLatLng(ref latitude, ref longitude, GpsDataType.WGS84, GpsDataType.GCJ02);
				PointLatLng item = new PointLatLng(latitude, longitude);
				latitude = copterModel.Copter.Latitude;
				longitude = copterModel.Copter.Longitude;
				MyGMapControl.ConverterLatLng(ref latitude, ref longitude, GpsDataType.WGS84, GpsDataType.GCJ02);
				PointLatLng item2 = new PointLatLng(latitude, longitude);
				trail.Points.Clear();
				trail.Points.Add(item);
				trail.Points.Add(item2);
				// The shape is rebuilt and shown on the map's dispatcher thread, because this
				// method may be called from elsewhere.
				trail.Map.Dispatcher.Invoke(delegate
				{
					trail.RegenerateShape(trail.Map);
					trail.Shape.Visibility = Visibility.Visible;
				});
				break;
			}
			copterMapContext.HasLinkedHomeMarkToTakeOffMark = true;
		}

		/// <summary>
		/// Offset moves the shape so that a chosen point sits on pos. Image markers are anchored
		/// near their bottom, Copter and GroundControlStation at their centre, and UserDefine at
		/// its bottom centre. Z-order is 1 for the copter, 10 by default and 20 for user shapes, so
		/// the copter draws beneath the others. Unknown types return null.
		/// </summary>
		public static GMapMarker CreateGmapMarker(PointLatLng pos, MarkerType type, FrameworkElement userDefineElement = null)
		{
			CpGMapMarker cpGMapMarker = new CpGMapMarker(pos);
			FrameworkElement shape;
			Point offset;
			int zIndex = 10;
			switch (type)
			{
			case MarkerType.Start:
				shape = new Image
				{
					Source = new BitmapImage(new Uri("pack://application:,,,/PrireRa.IndustryToolDesktop;component/Resources/Images/start.png", UriKind.RelativeOrAbsolute)),
					Stretch = Stretch.None
				};
				offset = new Point(-16.0, -32.0);
				break;
			case MarkerType.End:
				shape = new Image
				{
					Source = new BitmapImage(new Uri("pack://application:,,,/PrireRa.IndustryToolDesktop;component/Resources/Images/end.png", UriKind.RelativeOrAbsolute)),
					Stretch = Stretch.None
				};
				offset = new Point(-10.0, -34.0);
				break;
			case MarkerType.Gap:
				shape = new Image
				{
					Source = new BitmapImage(new Uri("pack://application:,,,/PrireRa.IndustryToolDesktop;component/Resources/Images/point.png", UriKind.RelativeOrAbsolute)),
					Stretch = Stretch.None
				};
				offset = new Point(-5.0, -17.0);
				break;
			case MarkerType.Manual:
				shape = new Image
				{
					Source = new BitmapImage(new Uri("pack://application:,,,/PrireRa.IndustryToolDesktop;component/Resources/Images/Mark_man.png", UriKind.RelativeOrAbsolute)),
					Stretch = Stretch.None
				};
				offset = new Point(-10.0, -34.0);
				break;
			case MarkerType.Copter:
				offset = new Point(0.0 - userDefineElement.Width / 2.0, 0.0 - userDefineElement.Height / 2.0);
				shape = userDefineElement;
				zIndex = 1;
				break;
			case MarkerType.GroundControlStation:
			{
				Grid grid = new Grid
				{
					Width = 84.0,
					Height = 84.0
				};
				Uri uri = new Uri("pack://application:,,,/PrireRa.IndustryToolDesktop;component/Resources/Images/ControlSation.png", UriKind.RelativeOrAbsolute);
				offset = new Point(0.0 - grid.Width / 2.0, 0.0 - grid.Height / 2.0);
				Image element = new Image
				{
					Source = new BitmapImage(uri),
					Stretch = Stretch.Uniform,
					Width = grid.Width,
					Height = grid.Height
				};
				grid.Children.Add(element);
				shape = grid;
				break;
			}
			// A user shape must be given and must have explicit Width and Height, because the
			// anchor offset is computed from them. Otherwise an exception is thrown.
			case MarkerType.UserDefine:
				if (userDefineElement == null)
				{
					throw new Exception("添加自定义MARK时，用户没有传递FrameworkElement实体");
				}
				if (double.IsNaN(userDefineElement.Width) || double.IsNaN(userDefineElement.Height))
				{
					throw new Exception("添加自定义Mark时，自定义MARK宽或高为 double.NaN");
				}
				offset = new Point(0.0 - userDefineElement.Width / 2.0, 0.0 - userDefineElement.Height);
				shape = userDefineElement;
				zIndex = 20;
				break;
			default:
				return null;
			}
			cpGMapMarker.Shape = shape;
			cpGMapMarker.Offset = offset;
			cpGMapMarker.ZIndex = zIndex;
			return cpGMapMarker;
		}

		/// <summary>
		/// Returns null without a map. RegenerateShape must run first, because the Path to be
		/// styled only exists after it. ZIndex 0 keeps the line under all markers.
		/// </summary>
		public static GMapRoute CreateGmapRoute(GMapControl map, PointLatLng startPos, PointLatLng endPos, Brush brush = null, double routeThickness = 5.0)
		{
			if (map != null)
			{
				List<PointLatLng> routePoints = new List<PointLatLng>
				{
					startPos,
					endPos
				};
				GMapRoute gMapRoute = new GMapRoute(routePoints);
				gMapRoute.RegenerateShape(map);
				Path path = gMapRoute.Shape as Path;
				path.StrokeThickness = routeThickness;
				path.Opacity = 1.0;
				gMapRoute.ZIndex = 0;
				path.Stroke = brush ?? Brushes.Blue;
				path.Effect = null;
				return gMapRoute;
			}
			return null;
		}

		public static GMapRoute CreateDashGmapRoute(GMapControl map, PointLatLng startPos, PointLatLng endPos, Brush brush = null, double routeThickness = 5.0)
		{
			if (map != null)
			{
				List<PointLatLng> routePoints = new List<PointLatLng>
				{
					startPos,
					endPos
				};
				GMapRoute gMapRoute = new GMapRoute(routePoints);
				gMapRoute.RegenerateShape(map);
				Path path = gMapRoute.Shape as Path;
				path.StrokeThickness = routeThickness;
				path.Opacity = 1.0;
				// WPF measures dash lengths in multiples of the stroke thickness, so with the
				// default 5.0 this draws dashes of 10 with gaps of 15.
				path.StrokeDashArray = new DoubleCollection
				{
					2.0,
					3.0
				};
				gMapRoute.ZIndex = 0;
				path.Stroke = brush ?? Brushes.Blue;
				path.Effect = null;
				return gMapRoute;
			}
			return null;
		}
	}
}
