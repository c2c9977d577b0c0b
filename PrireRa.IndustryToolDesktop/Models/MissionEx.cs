/*
 * Waypoint model that extends Mission with display state, a link to a stored Waypoint entity, and
 * a MissionActionBase chosen from its ActionType. Setting ActionType can update Command from the
 * matching entry in the container's ActionList. It then builds the action by reflection, and any
 * property change on that action marks the mission modified. Yaw and CameraAngle are turned into
 * the four SetHead parameters. The ActionList and the action namespace are cached in static fields
 * shared by every instance.
 */
using PrireRa.Copters;
using GalaSoft.MvvmLight.Ioc;
using PrireRa.IndustryToolDesktop.Actions;
using System.Linq;
using System.Reflection;

namespace PrireRa.IndustryToolDesktop.Models
{
    public class MissionEx : PrireRa.Copters.Mission, IEFContext<CommercialServices.Models.Waypoint>, IMissionOnMap
    {
        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { Set(ref _Name, value); }
        }

        private MissionExStateType _StateType = default;
        public MissionExStateType StateType
        {
            get { return _StateType; }
            set { Set(ref _StateType, value); }
        }

        private CommercialServices.Models.FlightActionType _OldActionType = default;
        public CommercialServices.Models.FlightActionType OldActionType
        {
            get { return _OldActionType; }
            set { Set(ref _OldActionType, value); }
        }

        private CommercialServices.Models.FlightActionType _ActionType = default;
        public CommercialServices.Models.FlightActionType ActionType
        {
            get { return _ActionType; }
            set
            {
                // Saved before the comparison, so assigning the current value again makes
                // OldActionType equal to ActionType.
                OldActionType = _ActionType;
                // The action is also rebuilt when the value is unchanged but Action is still null,
                // so the first assignment of the default action type still creates an action.
                if (Set(ref _ActionType, value) || Action == null)
                {

                    if (actionList == null)
                    {
                        // Resolved from the container on first use and cached in a static field;
                        // later instances reuse it.
                        actionList = SimpleIoc.Default.GetInstance<ActionList>();
                    }

                    // Takes the first entry that accepts this action type; if none matches, or it
                    // yields no command, Command keeps its previous value.
                    var action = actionList.FirstOrDefault((x) => x.CheckIfMatchedFlightActionType(_ActionType));
                    if (action != null)
                    {
                        var targetFlightCommand = action.ReturnMatchedFlightCommandType();
                        if (targetFlightCommand.HasValue)
                        {
                            this.Command = targetFlightCommand.Value;
                        }
                    }

                    if (string.IsNullOrEmpty(rootNamespace))
                    {
                        // For example, with namespace PrireRa.IndustryToolDesktop.Models this
                        // becomes PrireRa.IndustryToolDesktop.Actions, so TakeOff resolves to
                        // PrireRa.IndustryToolDesktop.Actions.TakeOffAction.
                        rootNamespace = this.GetType().Namespace.Replace("Models", "Actions");
                    }
                    // The result is null if no type has that name or if the instance is not a
                    // MissionActionBase, and that null replaces any previous action.
                    Action = Assembly.GetExecutingAssembly()
                        ?.CreateInstance($"{rootNamespace}.{_ActionType}Action") as MissionActionBase;
                }
            }
        }

        private MissionActionBase _Action;
        public MissionActionBase Action
        {
            get { return _Action; }
            protected set
            {
                var oldValue = _Action;
                // The handler moves from the old action to the new one, so an action that has been
                // replaced no longer marks this mission modified.
                if (Set(ref _Action, value))
                {
                    if (oldValue != null)
                    {
                        oldValue.PropertyChanged -= Action_PropertyChanged;
                    }
                    if (_Action != null)
                    {
                        _Action.PropertyChanged += Action_PropertyChanged;
                    }
                }
            }
        }

        private void Action_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            IsModified = true;
        }

        private CopterModel _copterModelBelongTo;

        public CopterModel CopterModelBelongTo
        {
            get => _copterModelBelongTo;
            set => _copterModelBelongTo = value;
        }

        private string _Index;
        public string Index
        {
            get => _Index;
            set => Set(ref _Index, value);
        }

        private int _IsClockwise;
        public int IsClockwise 
        {
            get => _IsClockwise;
            set => Set(ref _IsClockwise, value);
        }

        private int _DashIndex = default;
        public int DashIndex
        {
            get => _DashIndex;
            set => Set(ref _DashIndex, value);
        }

        private bool _IsWarning;

        public bool IsWarning
        {
            get => _IsWarning;
            set => Set(ref _IsWarning, value);
        }

        private static string rootNamespace;
        private static ActionList actionList;

        private float _Param2;
        /// <summary>
        /// The value is kept in this class's own field and raises change notification, instead of
        /// using the base storage.
        /// </summary>
        public override float Param2
        {
            get => _Param2;
            set => Set(ref _Param2, value);
        }

        private bool _IsSetYaw;
        private ushort _Yaw;
        private bool _IsSetCameraAngle;
        private int _CameraAngle;


        private float _SetHeadParam1;
        public float SetHeadParam1
        {
            get => _SetHeadParam1;
            set => Set(ref _SetHeadParam1, value);
        }

        private float _SetHeadParam2;
        public float SetHeadParam2 
        {
            get => _SetHeadParam2;
            set => Set(ref _SetHeadParam2, value);
        }

        private float _SetHeadParam3;
        public float SetHeadParam3 
        {
            get => _SetHeadParam3;
            set => Set(ref _SetHeadParam3, value);
        }

        private float _SetHeadParam4;
        public float SetHeadParam4 
        {
            get => _SetHeadParam4;
            set => Set(ref _SetHeadParam4, value);
        }

        public MissionEx _setHeadMission;

        public bool IsSetYaw
        {
            get => _IsSetYaw; set
            {
                Set(ref _IsSetYaw, value);
                // Parameters are only written when the flag becomes true; clearing it leaves
                // SetHeadParam1 and SetHeadParam2 unchanged.
                if (IsSetYaw)
                {
                    SetHeadParam1 = 1;
                    SetHeadParam2 = Yaw * 100;
                }
            }
        }

        public ushort Yaw
        {
            get => _Yaw; set
            {
                Set(ref _Yaw, value);
                // Written on every assignment, whatever IsSetYaw is; for example, Yaw 90 gives
                // SetHeadParam2 = 9000.
                SetHeadParam1 = 1;
                SetHeadParam2 = Yaw * 100;
            }
        }

        public bool IsSetCameraAngle
        {
            get => _IsSetCameraAngle; set
            {
                Set(ref _IsSetCameraAngle, value);
                if (IsSetCameraAngle)
                {
                    SetHeadParam3 = 1;
                    SetHeadParam4 = 1500 - 4.4444447f * CameraAngle;
                }
            }
        }

        public int CameraAngle
        {
            get => _CameraAngle; set
            {
                Set(ref _CameraAngle, value);
                SetHeadParam3 = 1;
                // Written on every assignment, whatever IsSetCameraAngle is; for example,
                // CameraAngle 45 gives 1500 - 200 = about 1300.
                SetHeadParam4 = 1500 - 4.4444447f * CameraAngle;
            }
        }

        private WpGMapMarker _GMapMarker;
        public WpGMapMarker GMapMarker
        {
            get => _GMapMarker;
            // A plain field with no change notification.
            set => _GMapMarker = value;
        }

        private bool _IsSelected = default;
        public bool IsSelected
        {
            get => _IsSelected;
            set => Set(ref _IsSelected, value);
        }

        private bool _IsModified = default;
        public bool IsModified
        {
            get => _IsModified;
            set => Set(ref _IsModified, value);
        }

        private CommercialServices.Models.Waypoint _efEntity = default;
        public CommercialServices.Models.Waypoint EFEntity
        {
            get => _efEntity;
            set => _efEntity = value;
        }

        public MissionEx()
        {
            this.EFEntity = new CommercialServices.Models.Waypoint();
        }

        /// <summary>
        /// The ActionType assignment runs the lookup and reflection logic, and the line after it
        /// then overwrites Action with a new TakeOffAction.
        /// </summary>
        public MissionEx(CommercialServices.Models.Waypoint wp)
        {
            this.EFEntity = wp;
            this.Command = FlightCommand.TakeOff;
            this.ActionType = CommercialServices.Models.FlightActionType.TakeOff;
            Action = new TakeOffAction() ;
        }

        /// <summary>
        /// Copies only the mission values. EFEntity and ActionType are not assigned here, so Action
        /// stays null until ActionType is set.
        /// </summary>
        public MissionEx(IMission mission)
        {
            this.Param1 = mission.Param1;
            this.Param2 = mission.Param2;
            this.Param3 = mission.Param3;
            this.Param4 = mission.Param4;
            this.Altitude = mission.Altitude;
            this.Longitude = mission.Longitude;
            this.Latitude = mission.Latitude;
            this.Sequence = mission.Sequence;
            this.Command = mission.Command;
        }

        public void Dispose()
        {
            // Setting null goes through the Action setter, which detaches the PropertyChanged
            // handler.
            Action = null;
        }
    }
}
