/*
 * Builds a panorama flight mission as the list of MissionEx commands held in this collection.
 * Index 0 holds the waypoint created by Init. The commands after it are rebuilt when EachAngle
 * changes and patched in place when one of the three gimbal pitch parameters changes, all through
 * one PropertyChanged handler subscribed to the five ParamModel objects. Each yaw sector adds six
 * commands, gimbal moves alternating with photos, and consecutive sectors run the pitches in
 * opposite order. A GMap marker follows the waypoint, converted from WGS84 to GCJ02 for display,
 * and Dispose detaches the handlers that Init attached.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Actions;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Views;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace PrireRa.IndustryToolDesktop.Models
{
    /// <summary>
    /// 全景图的任务集合
    /// </summary>
    public class PanoramaMissionExCollection : MissionExCollectionBase
    {
        /// <summary>
        /// The waypoint kept at index 0; changes to its Latitude or Longitude move _wpMarker, and
        /// the Altitude parameter is written to it.
        /// </summary>
        MissionEx _wayPointMission = null;
        /// <summary>
        /// Map marker for the waypoint, placed in GCJ02 coordinates; Init creates it and the attach
        /// and remove methods add it to a map or take it off.
        /// </summary>
        GMapMarker _wpMarker;
        /// <summary>
        /// Yaw step in degrees between panorama sectors, from 1 to 360; a change rebuilds every
        /// command after index 0.
        /// </summary>
        ParamModel _EachAngle = null;
        /// <summary>
        /// Three gimbal pitch angles, each from -90 to 0 degrees; even sectors shoot them in the
        /// order 1, 2, 3 and odd sectors in the order 3, 2, 1, and a change patches the existing
        /// gimbal commands.
        /// </summary>
        ParamModel _PTZPitchAngle1 = null;
        ParamModel _PTZPitchAngle2 = null;
        ParamModel _PTZPitchAngle3 = null;
        /// <summary>
        /// Altitude from 10 to 3500, default 50, copied to the waypoint at index 0 whenever it
        /// changes.
        /// </summary>
        ParamModel _Altitude = null;

        public ParamModel EachAngle { get => _EachAngle; set => _EachAngle = value; }

        public ParamModel PTZPitchAngle1 { get => _PTZPitchAngle1; set => _PTZPitchAngle1 = value; }

        public ParamModel PTZPitchAngle2 { get => _PTZPitchAngle2; set => _PTZPitchAngle2 = value; }

        public ParamModel PTZPitchAngle3 { get => _PTZPitchAngle3; set => _PTZPitchAngle3 = value; }

        public ParamModel Altitude
        {
            get => _Altitude;
            set
            {
                if (_Altitude != value)
                {
                    _Altitude = value;
                    this.RaisePropertyChanged("Altitude");
                }
            }
        }

        /// <summary>
        /// Starts at PointLatLng.Empty with default pitches of -60, -25 and 0. EachAngle gets no
        /// Value here, so the collection holds only the waypoint until EachAngle changes.
        /// </summary>
        public PanoramaMissionExCollection()
            : base()
        {
            _EachAngle = new ParamModel()
            {
                MinValue = 1f,
                MaxValue = 360f,
            };
            _PTZPitchAngle1 = new ParamModel()
            {
                MinValue = -90,
                MaxValue = 0f,
                Value = -60f
            };
            _PTZPitchAngle2 = new ParamModel()
            {
                MinValue = -90,
                MaxValue = 0f,
                Value = -25f
            };
            _PTZPitchAngle3 = new ParamModel()
            {
                MinValue = -90,
                MaxValue = 0f,
                Value = 0f
            };
            _Altitude = new ParamModel()
            {
                MinValue = 10f,
                Value = 50f,
                MaxValue = 3500f
            };
            Init(PointLatLng.Empty);
        }

        /// <summary>
        /// Init attaches the handlers before the passed values are assigned. Setting EachAngle
        /// first can therefore rebuild the sector commands, and the pitch assignments that follow
        /// then patch them.
        /// </summary>
        public PanoramaMissionExCollection(float eachAngle, float ptzPitchAngle1, float ptzPitchAngle2, float ptzPitchAngle3 //
            , PointLatLng location)
            : base()
        {
            _EachAngle = new ParamModel()
            {
                MinValue = 1f,
                MaxValue = 360f,
            };
            _PTZPitchAngle1 = new ParamModel()
            {
                MinValue = -90,
                MaxValue = 0f,
                Value = -60f
            };
            _PTZPitchAngle2 = new ParamModel()
            {
                MinValue = -90,
                MaxValue = 0f,
                Value = -25f
            };
            _PTZPitchAngle3 = new ParamModel()
            {
                MinValue = -90,
                MaxValue = 0f,
                Value = 0f
            };
            _Altitude = new ParamModel()
            {
                MinValue = 10f,
                Value = 50f,
                MaxValue = 3500f
            };
            Init(location);

            this.EachAngle.Value = eachAngle;
            this.PTZPitchAngle1.Value = ptzPitchAngle1;
            this.PTZPitchAngle2.Value = ptzPitchAngle2;
            this.PTZPitchAngle3.Value = ptzPitchAngle3;
        }

        /// <summary>
        /// lat, lng and alt go to the base constructor; alt is not written to the Altitude
        /// parameter, which keeps its default of 50.
        /// </summary>
        public PanoramaMissionExCollection(double lat, double lng, float alt) : base(lat, lng, alt)
        {
            _EachAngle = new ParamModel()
            {
                MinValue = 1f,
                MaxValue = 360f,
            };
            _PTZPitchAngle1 = new ParamModel()
            {
                MinValue = -90,
                MaxValue = 0f,
                Value = -60f
            };
            _PTZPitchAngle2 = new ParamModel()
            {
                MinValue = -90,
                MaxValue = 0f,
                Value = -25f
            };
            _PTZPitchAngle3 = new ParamModel()
            {
                MinValue = -90,
                MaxValue = 0f,
                Value = 0f
            };
            _Altitude = new ParamModel()
            {
                MinValue = 10f,
                Value = 50f,
                MaxValue = 3500f
            };
            Init(new PointLatLng(lat, lng));
        }

        /// <summary>
        /// Undoes each subscription made in Init; every constructor calls Init, so _wayPointMission
        /// is set by the time this runs.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            this.EachAngle.PropertyChanged -= new PropertyChangedEventHandler(this.ParamModel_PropertyChanged);
            this.Altitude.PropertyChanged -= new PropertyChangedEventHandler(this.ParamModel_PropertyChanged);
            this.PTZPitchAngle1.PropertyChanged -= new PropertyChangedEventHandler(this.ParamModel_PropertyChanged);
            this.PTZPitchAngle2.PropertyChanged -= new PropertyChangedEventHandler(this.ParamModel_PropertyChanged);
            this.PTZPitchAngle3.PropertyChanged -= new PropertyChangedEventHandler(this.ParamModel_PropertyChanged);
            this._wayPointMission.PropertyChanged -= new PropertyChangedEventHandler(this.WayPointMissionEx_PropertyChanged);
        }

        /// <summary>
        /// 添加任务至地图
        /// </summary>
        public override void AddAttachElementsToMap(GMapControl map, bool isSimpleToShow)
        {
            // Only the waypoint marker goes on the map; isSimpleToShow is not used and a null map
            // is ignored.
            if (map != null)
            {
                map.Markers.Add(_wpMarker);
            }
        }

        public override void RemoveAttachElementsFromMap(GMapControl map, bool isSimpleToShow)
        {
            if (map != null)
            {
                map.Markers.Remove(_wpMarker);
            }
        }

        /// <summary>
        /// Copies only the five parameter values into an instance built by the parameterless
        /// constructor, so the copy's waypoint starts at PointLatLng.Empty rather than at this
        /// waypoint's location.
        /// </summary>
        public override MissionExCollectionBase CopyAsNewInstance()
        {
            var copy = new PanoramaMissionExCollection();
            copy.EachAngle.Value = this.EachAngle.Value;
            copy.PTZPitchAngle1.Value = this.PTZPitchAngle1.Value;
            copy.PTZPitchAngle2.Value = this.PTZPitchAngle2.Value;
            copy.PTZPitchAngle3.Value = this.PTZPitchAngle3.Value;
            copy.Altitude.Value = this.Altitude.Value;
            return copy;
        }

        /// <summary>
        /// Contributes one line segment to the combined path, and only when the waypoint's Action
        /// is InnerGoToAction. The waypoint is converted to GCJ02, projected to map pixels and
        /// shifted by offsetSrc so the point is relative to the path origin. In every other case
        /// the sequence is empty.
        /// </summary>
        public override IEnumerable<PathSegment> OnMergeingPath(GMapControl map, Point offsetSrc)
        {
            if (this._wayPointMission.Action is InnerGoToAction)
            {
                double lat = this._wayPointMission.Latitude;
                double lng = this._wayPointMission.Longitude;
                MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
                var next = map.FromLatLngToLocal(new PointLatLng(lat, lng));
                yield return new LineSegment()
                {
                    Point = new Point(next.X - offsetSrc.X, next.Y - offsetSrc.Y)
                };
            }
        }

        /// <summary>
        /// Adds nothing to the distance or time estimate; stretch and seconds come back as passed
        /// in.
        /// </summary>
        public override void ReCalStetch(FlightParamInfo info, ref double stretch, ref double seconds)
        {
        }

        /// <summary>
        /// 改变依附于此类的图标，是否看得见
        /// </summary>
        /// <param name="isVisibled"></param>
        public override void ChangeAttachedUIElementVisibleState(bool isVisibled)
        {
            if (this._wpMarker != null)
            {
                var shape = this._wpMarker.Shape;
                if (shape != null)
                {
                    // Hidden, unlike Collapsed, keeps the layout space the marker shape takes up.
                    shape.Visibility = isVisibled ? Visibility.Visible : Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Needs the five ParamModel fields to exist already, since it subscribes to them. It sets
        /// the panorama action, creates the waypoint at the given WGS84 location as the first item,
        /// subscribes to that waypoint's coordinate changes and builds the marker at the converted
        /// GCJ02 position.
        /// </summary>
        private void Init(PointLatLng location)
        {
            this.ActionType = FlightActionType.Panorama;
            this.Action = new PanoramaAction2();

            this.EachAngle.PropertyChanged += new PropertyChangedEventHandler(this.ParamModel_PropertyChanged);
            this.Altitude.PropertyChanged += new PropertyChangedEventHandler(this.ParamModel_PropertyChanged);
            this.PTZPitchAngle1.PropertyChanged += new PropertyChangedEventHandler(this.ParamModel_PropertyChanged);
            this.PTZPitchAngle2.PropertyChanged += new PropertyChangedEventHandler(this.ParamModel_PropertyChanged);
            this.PTZPitchAngle3.PropertyChanged += new PropertyChangedEventHandler(this.ParamModel_PropertyChanged);

            this._wayPointMission = new MissionEx()
            {
                ActionType = (FlightActionType)(-4),
                Command = FlightCommand.MAV_CMD_NAV_WAYPOINT,
                Latitude = location.Lat,
                Longitude = location.Lng,
                Param1 = 1,
            };
            // Added before any sector command, so it sits at index 0; the Altitude branch and the
            // rebuild loop both depend on that position.
            this.Add(this._wayPointMission);
            this._wayPointMission.PropertyChanged += new PropertyChangedEventHandler(this.WayPointMissionEx_PropertyChanged);
            var lat = this._wayPointMission.Latitude;
            var lng = this._wayPointMission.Longitude;
            MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
            MarkOfWayPoint3 wpMark = new MarkOfWayPoint3();
            _wpMarker = MarkUpdateHelper.CreateGmapMarker(new PointLatLng(lat, lng), MarkerType.UserDefine, wpMark);
        }

        /// <summary>
        /// Builds a gimbal control command. Param2 is yaw times 100, so yaw 45 gives 4500. Param4
        /// is 1500 - (1600/360) * pitch, about 1500 - 4.44 * pitch, so pitch -60 gives about
        /// 1766.7, pitch 0 gives 1500 and pitch -90 gives 1900.
        /// </summary>
        static MissionEx CreateControlYawWp(float yaw, float pitch)
        {
            return new MissionEx()
            {
                ActionType = FlightActionType.ControlPTZ,
                Command = FlightCommand.MAV_CMD_CUSTOM_DO_CONTROL_CAMERA,
                Param1 = 1,
                Param2 = yaw * 100f,
                Param3 = 1,
                Param4 = 1500 - 100f / 360f * 16 * pitch,
            };
        }

        /// <summary>
        /// Builds the photo command that follows each gimbal command; its parameters are the same
        /// for every shot.
        /// </summary>
        static MissionEx CreateTakePictureWp()
        {
            return new MissionEx()
            {
                ActionType = FlightActionType.TakePicture,
                Command = FlightCommand.MAV_CMD_DO_DIGICAM_CONTROL,
                Param1 = 2,
                Param2 = 2,
            };
        }

        /// <summary>
        /// Rewrites Param4 with the same pitch formula as CreateControlYawWp, but only on a gimbal
        /// control command; a command of any other kind at the computed index is left unchanged.
        /// </summary>
        static void ChangedTakePictureWpToNewPitch(MissionEx mission, float pitch)
        {
            if (mission.Command == FlightCommand.MAV_CMD_CUSTOM_DO_CONTROL_CAMERA)
            {
                mission.Param4 = 1500 - 100f / 360f * 16 * pitch;
            }
        }

        private void ParamModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The handler does not check e.PropertyName, so any property change raised by a
            // parameter runs its branch.
            if (sender == EachAngle)
            {
                //为减少计算量，将随方位角度改动的具体内容进行了简化处理
                /**
                 （1）起飞后，加一个偏航到0的任务
                 （2）起飞后，加一个拍照的任务
                 （3）多倍俯仰角拍照任务，0、1、2、3同随方位角度改动
                 */
                var count1 = this.Count - 1;
                // Removes items from the end down to index 1, so the waypoint at index 0 stays.
                for (int i = count1; i > 0; i--)
                {
                    this.RemoveAt(i);
                }
                // The sector count is a float and the loop runs while i < count, so a step that
                // does not divide 360 adds one more sector. For example, a step of 50 gives 7.2,
                // which means eight sectors at yaw 0 to 350. A step of 45 gives exactly eight
                // sectors, at yaw 0 to 315.
                float count = 360f / EachAngle.Value;
                // Indices 1 and 2 hold a straight-down shot at yaw 0 and pitch -90. Sector i then
                // takes indices 3+6i to 8+6i.
                Add(CreateControlYawWp(0, -90));
                Add(CreateTakePictureWp());
                for (int i = 0; i < count; i++)
                {
                    // Even sectors shoot pitches 1, 2, 3 and odd sectors 3, 2, 1, so the pitch 1
                    // gimbal command sits at 3+6i for even i and 7+6i for odd i; the pitch
                    // branches below depend on this layout.
                    if (i % 2 == 0)
                    {
                        Add(CreateControlYawWp(i * EachAngle.Value, PTZPitchAngle1.Value));
                        Add(CreateTakePictureWp());
                        Add(CreateControlYawWp(i * EachAngle.Value, PTZPitchAngle2.Value));
                        Add(CreateTakePictureWp());
                        Add(CreateControlYawWp(i * EachAngle.Value, PTZPitchAngle3.Value));
                        Add(CreateTakePictureWp());
                    }
                    else
                    {
                        Add(CreateControlYawWp(i * EachAngle.Value, PTZPitchAngle3.Value));
                        Add(CreateTakePictureWp());
                        Add(CreateControlYawWp(i * EachAngle.Value, PTZPitchAngle2.Value));
                        Add(CreateTakePictureWp());
                        Add(CreateControlYawWp(i * EachAngle.Value, PTZPitchAngle1.Value));
                        Add(CreateTakePictureWp());
                    }
                }
            }
            else if (sender == PTZPitchAngle1)
            {
                //循环的次数，每次 需要修改 CreateControlYawWp的角度
                int nCount = Count / 6;
                // With 3 + 6n commands, Count / 6 equals n by integer division; for example, 51 /
                // 6 = 8, so each sector is visited once. Before any rebuild Count is 1 and nothing
                // is changed.
                for (int i = 0; i < nCount; i++)
                {
                    // The pitch 1 command is the first gimbal command of an even sector and the
                    // third of an odd one: i = 0 gives index 3, and i = 1 gives 6 + 3 + 4 = 13.
                    int index = i * 6 + 3 + (i % 2 == 0 ? 0 : 4);
                    ChangedTakePictureWpToNewPitch(this[index], PTZPitchAngle1.Value);
                }
            }
            else if (sender == PTZPitchAngle2)
            {
                //循环的次数，每次 需要修改 CreateControlYawWp的角度
                int nCount = Count / 6;
                for (int i = 0; i < nCount; i++)
                {
                    // Pitch 2 is always the middle gimbal command of a sector, for example index 5
                    // for i = 0 and index 11 for i = 1.
                    int index = i * 6 + 3 + 2;
                    ChangedTakePictureWpToNewPitch(this[index], PTZPitchAngle2.Value);
                }
            }
            else if (sender == PTZPitchAngle3)
            {
                //循环的次数，每次 需要修改 CreateControlYawWp的角度
                int nCount = Count / 6;
                for (int i = 0; i < nCount; i++)
                {
                    // Mirrors the pitch 1 branch: i = 0 gives index 7, and i = 1 gives index 9.
                    int index = i * 6 + 3 + (i % 2 == 0 ? 4 : 0);
                    ChangedTakePictureWpToNewPitch(this[index], PTZPitchAngle3.Value);
                }
            }
            else if (sender == Altitude)
            {
                // Index 0 is the waypoint, so the new altitude is applied to it alone.
                if (this.Count > 0)
                    this[0].Altitude = Altitude.Value;
            }
        }

        /// <summary>
        /// Keeps the marker on the waypoint when its coordinates change, converting WGS84 to GCJ02
        /// the same way Init does; changes to other properties are ignored.
        /// </summary>
        private void WayPointMissionEx_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Latitude" || e.PropertyName == "Longitude")
            {
                if (this._wpMarker != null)
                {
                    var lat = this._wayPointMission.Latitude;
                    var lng = this._wayPointMission.Longitude;
                    MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
                    this._wpMarker.Position = new PointLatLng(lat, lng);
                }
            }
        }
    }
}
