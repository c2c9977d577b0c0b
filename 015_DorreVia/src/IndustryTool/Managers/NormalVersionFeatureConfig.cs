namespace PrireRa.IndustryToolDesktop.Managers
{
    using System.Runtime.CompilerServices;

    /// <summary>
    /// 普通版本的功能配置(ViewModelLocator 注册): 与官方版本相同的界面功能
    /// </summary>
    public class NormalVersionFeatureConfig : FeatureConfigBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NormalVersionFeatureConfig()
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
}
