/*
 * Defines four fixed feature profiles, each a subclass of FeatureConfigBase that turns the same 22
 * boolean switches on or off in its constructor. The base class keeps the flags in private fields
 * and exposes them through public getters with protected setters, so outside code can only read
 * them. A caller picks a profile by constructing one of the subclasses and then reads its flags;
 * no selection logic lives here. Every subclass assigns all 22 flags, so none of them depends on
 * the false default of an unset bool field.
 */
namespace PrireRa.IndustryToolDesktop.Managers
{
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Profile with the narrowest feature set: the software update and simple action collection
    /// switches are off, and every flag from IsGettingLocationNameInterval through
    /// IsShowedTakeNoActionSelection is false. It is the only one of the four profiles that sets
    /// IsServiceConfigEnabled to true.
    /// </summary>
    public class ForU10VersionFeatureConfig : FeatureConfigBase
    {
        /// <summary>
        /// NoInlining stops the JIT from inlining this constructor. The same attribute sits on
        /// every constructor and accessor in the file and does not change what they set or return.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ForU10VersionFeatureConfig()
        {
            // Each flag is assigned even where its value matches other profiles. A flag left out
            // would read as false, because the base constructor assigns nothing.
            base.IsFavMissionUIEanbeld = true;
            base.IsMissionUIEnabled = true;
            base.IsParamsSettingUIEnabled = true;
            base.IsUserLoginUIEnabled = true;
            base.IsSoftwareUpdateUIEnabled = false;
            base.IsWaylineUIEnabled = true;
            base.IsGuidedUIEnabled = true;
            base.IsSimpleActionCollectionUIEnabled = false;
            base.IsFirmwareUpdateUIEnabled = true;
            base.IsMUCalibrateUIEnabled = true;
            // True here and false in the three other profiles.
            base.IsServiceConfigEnabled = true;
            // All eleven flags from here down are false in this profile. The other profiles set at
            // least ten of these eleven to true.
            base.IsGettingLocationNameInterval = false;
            base.IsShowedVTOLWaypoint = false;
            base.IsShowedFixedWingWaypoint = false;
            base.IsShowedSurveyWaypoint = false;
            base.IsShowedCircleAngleWaypoint = false;
            base.IsEnabledRTKConfig = false;
            base.IsShowedLandingGear = false;
            base.IsShowedCopterCurrentNTempNCapacity = false;
            base.IsShowedLastFlightDistance = false;
            base.IsShowedBatteryFirmwareNUpdate = false;
            base.IsShowedTakeNoActionSelection = false;
        }
    }

    /// <summary>
    /// Full-featured profile: every flag is true except IsServiceConfigEnabled and
    /// IsGettingLocationNameInterval.
    /// </summary>
    public class GarroRelVersionFeatureConfig : FeatureConfigBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GarroRelVersionFeatureConfig()
        {
            base.IsFavMissionUIEanbeld = true;
            base.IsMissionUIEnabled = true;
            base.IsParamsSettingUIEnabled = true;
            // True here. The next profile sets this flag to false and otherwise matches this one
            // flag for flag.
            base.IsUserLoginUIEnabled = true;
            base.IsSoftwareUpdateUIEnabled = true;
            base.IsWaylineUIEnabled = true;
            base.IsGuidedUIEnabled = true;
            base.IsSimpleActionCollectionUIEnabled = true;
            base.IsFirmwareUpdateUIEnabled = true;
            base.IsMUCalibrateUIEnabled = true;
            // Service configuration is off in every profile except the first.
            base.IsServiceConfigEnabled = false;
            base.IsGettingLocationNameInterval = false;
            base.IsShowedVTOLWaypoint = true;
            base.IsShowedFixedWingWaypoint = true;
            base.IsShowedSurveyWaypoint = true;
            base.IsShowedCircleAngleWaypoint = true;
            base.IsEnabledRTKConfig = true;
            base.IsShowedLandingGear = true;
            base.IsShowedCopterCurrentNTempNCapacity = true;
            base.IsShowedLastFlightDistance = true;
            base.IsShowedBatteryFirmwareNUpdate = true;
            base.IsShowedTakeNoActionSelection = true;
        }
    }

    /// <summary>
    /// Differs from the previous profile only in IsUserLoginUIEnabled, which is false here and true
    /// in the other three profiles.
    /// </summary>
    public class OfficialVersionFeatureConfig : FeatureConfigBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public OfficialVersionFeatureConfig()
        {
            base.IsFavMissionUIEanbeld = true;
            base.IsMissionUIEnabled = true;
            base.IsParamsSettingUIEnabled = true;
            base.IsUserLoginUIEnabled = false;
            base.IsSoftwareUpdateUIEnabled = true;
            base.IsWaylineUIEnabled = true;
            base.IsGuidedUIEnabled = true;
            base.IsSimpleActionCollectionUIEnabled = true;
            base.IsFirmwareUpdateUIEnabled = true;
            base.IsMUCalibrateUIEnabled = true;
            base.IsServiceConfigEnabled = false;
            base.IsGettingLocationNameInterval = false;
            base.IsShowedVTOLWaypoint = true;
            base.IsShowedFixedWingWaypoint = true;
            base.IsShowedSurveyWaypoint = true;
            base.IsShowedCircleAngleWaypoint = true;
            base.IsEnabledRTKConfig = true;
            base.IsShowedLandingGear = true;
            base.IsShowedCopterCurrentNTempNCapacity = true;
            base.IsShowedLastFlightDistance = true;
            base.IsShowedBatteryFirmwareNUpdate = true;
            base.IsShowedTakeNoActionSelection = true;
        }
    }

    /// <summary>
    /// Profile with every flag true except IsServiceConfigEnabled. It is the only profile that
    /// turns on IsGettingLocationNameInterval, so any code reading that flag changes behaviour for
    /// this profile alone.
    /// </summary>
    public class RennevoVersionFeatureConfig : FeatureConfigBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RennevoVersionFeatureConfig()
        {
            base.IsFavMissionUIEanbeld = true;
            base.IsMissionUIEnabled = true;
            base.IsParamsSettingUIEnabled = true;
            base.IsUserLoginUIEnabled = true;
            base.IsSoftwareUpdateUIEnabled = true;
            base.IsWaylineUIEnabled = true;
            base.IsGuidedUIEnabled = true;
            base.IsSimpleActionCollectionUIEnabled = true;
            base.IsFirmwareUpdateUIEnabled = true;
            base.IsMUCalibrateUIEnabled = true;
            base.IsServiceConfigEnabled = false;
            // The only true value of this flag across the four profiles.
            base.IsGettingLocationNameInterval = true;
            base.IsShowedVTOLWaypoint = true;
            base.IsShowedFixedWingWaypoint = true;
            base.IsShowedSurveyWaypoint = true;
            base.IsShowedCircleAngleWaypoint = true;
            base.IsEnabledRTKConfig = true;
            base.IsShowedLandingGear = true;
            base.IsShowedCopterCurrentNTempNCapacity = true;
            base.IsShowedLastFlightDistance = true;
            base.IsShowedBatteryFirmwareNUpdate = true;
            base.IsShowedTakeNoActionSelection = true;
        }
    }

    /// <summary>
    /// Abstract holder for the 22 switches. Its only constructor is protected and every setter is
    /// protected, so values can be put in only from within the class hierarchy; code outside it
    /// sees read-only flags. Adding a flag means adding a field, a property here and an assignment
    /// in each of the four subclasses, since an unassigned flag reads as false.
    /// </summary>
    public abstract class FeatureConfigBase
    {
        /// <summary>
        /// Backing fields start false, the C# default for bool; nothing in this class assigns them
        /// except the property setters.
        /// </summary>
        private bool isMissionUIEnabled;
        private bool isWaylineUIEnabled;
        private bool isFavMissionUIEnabled;
        private bool isParamsSettingUIEnabled;
        private bool isUserLoginUIEnabled;
        private bool isSoftwareUpdateUIEnabled;
        private bool isGuidedUIEnabled;
        private bool isSimpleActionCollectionUIEnabled;
        private bool isFirmwareUpdateUIEnabled;
        private bool isMUCalibrateUIEnabled;
        private bool isServiceConfigEnabled;
        private bool isGettingLocationNameInterval;
        private bool isShowedVTOLWaypoint;
        private bool isShowedFixedWingWaypoint;
        private bool isShowedSurveyWaypoint;
        private bool isShowedCircleAngleWaypoint;
        private bool isEnabledRTKConfig;
        private bool isShowedLandingGear;
        private bool isShowedCopterCurrentNTempNCapacity;
        private bool isShowedLastFlightDistance;
        private bool isShowedBatteryFirmwareNUpdate;
        private bool isShowedTakeNoActionSelection;

        /// <summary>
        /// Sets no field, so every flag is false until the derived constructor body runs. Base
        /// constructors finish before the derived body, so the subclass assignments are the values
        /// callers read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected FeatureConfigBase()
        {
        }

        /// <summary>
        /// Every property below has the same shape. The getter returns its field unchanged, and the
        /// protected setter stores the value with no check or notification, so readers see the last
        /// value a subclass wrote.
        /// </summary>
        public bool IsMissionUIEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isMissionUIEnabled;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                this.isMissionUIEnabled = value;
            }
        }

        public bool IsWaylineUIEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isWaylineUIEnabled;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                this.isWaylineUIEnabled = value;
            }
        }

        /// <summary>
        /// The public name is spelled IsFavMissionUIEanbeld while its field is
        /// isFavMissionUIEnabled. Callers and subclasses must use the property spelling as it
        /// stands.
        /// </summary>
        public bool IsFavMissionUIEanbeld
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isFavMissionUIEnabled;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                this.isFavMissionUIEnabled = value;
            }
        }

        public bool IsParamsSettingUIEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isParamsSettingUIEnabled;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                this.isParamsSettingUIEnabled = value;
            }
        }

        /// <summary>
        /// False only in the profile that otherwise matches the full-featured one; true in the
        /// other three.
        /// </summary>
        public bool IsUserLoginUIEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isUserLoginUIEnabled;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                this.isUserLoginUIEnabled = value;
            }
        }

        public bool IsSoftwareUpdateUIEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isSoftwareUpdateUIEnabled;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                this.isSoftwareUpdateUIEnabled = value;
            }
        }

        public bool IsGuidedUIEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isGuidedUIEnabled;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                this.isGuidedUIEnabled = value;
            }
        }

        public bool IsSimpleActionCollectionUIEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isSimpleActionCollectionUIEnabled;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                this.isSimpleActionCollectionUIEnabled = value;
            }
        }

        public bool IsFirmwareUpdateUIEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isFirmwareUpdateUIEnabled;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                this.isFirmwareUpdateUIEnabled = value;
            }
        }

        public bool IsMUCalibrateUIEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isMUCalibrateUIEnabled;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                this.isMUCalibrateUIEnabled = value;
            }
        }

        /// <summary>
        /// True in just one profile, the one that turns off the most other switches.
        /// </summary>
        public bool IsServiceConfigEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isServiceConfigEnabled;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                this.isServiceConfigEnabled = value;
            }
        }

        /// <summary>
        /// Stored and returned like the other flags; true in just one of the four profiles.
        /// </summary>
        public bool IsGettingLocationNameInterval
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isGettingLocationNameInterval;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                this.isGettingLocationNameInterval = value;
            }
        }

        /// <summary>
        /// This flag and the nine after it follow one pattern across the profiles: false in the
        /// first profile and true in the other three.
        /// </summary>
        public bool IsShowedVTOLWaypoint
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isShowedVTOLWaypoint;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                this.isShowedVTOLWaypoint = value;
            }
        }

        public bool IsShowedFixedWingWaypoint
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isShowedFixedWingWaypoint;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                this.isShowedFixedWingWaypoint = value;
            }
        }

        public bool IsShowedSurveyWaypoint
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isShowedSurveyWaypoint;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                this.isShowedSurveyWaypoint = value;
            }
        }

        public bool IsShowedCircleAngleWaypoint
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isShowedCircleAngleWaypoint;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                this.isShowedCircleAngleWaypoint = value;
            }
        }

        /// <summary>
        /// Follows the same pattern: turned off only by the narrowest profile.
        /// </summary>
        public bool IsEnabledRTKConfig
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isEnabledRTKConfig;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                this.isEnabledRTKConfig = value;
            }
        }

        public bool IsShowedLandingGear
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isShowedLandingGear;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                this.isShowedLandingGear = value;
            }
        }

        public bool IsShowedCopterCurrentNTempNCapacity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isShowedCopterCurrentNTempNCapacity;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                this.isShowedCopterCurrentNTempNCapacity = value;
            }
        }

        public bool IsShowedLastFlightDistance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isShowedLastFlightDistance;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                this.isShowedLastFlightDistance = value;
            }
        }

        public bool IsShowedBatteryFirmwareNUpdate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isShowedBatteryFirmwareNUpdate;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                this.isShowedBatteryFirmwareNUpdate = value;
            }
        }

        /// <summary>
        /// Last of the 22 switches; like the nine before it, it is false only in the first profile.
        /// </summary>
        public bool IsShowedTakeNoActionSelection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isShowedTakeNoActionSelection;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                this.isShowedTakeNoActionSelection = value;
            }
        }
    }
}
