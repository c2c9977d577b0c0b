using System.Collections.Generic;
using PrireRa.IndustryToolDesktop.Models;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    /// <summary>
    /// 参数配置方案中开关项的取值
    /// </summary>
    public static class Constraint
    {
        public const string LedStatusOn = "1";
        public const string LowBatteryReturnOn = "1";
        public const string DisConnectReturnOn = "1";
        public const string AutoVideoOn = "1";
    }

    /// <summary>
    /// 本地缺省的参数配置方案（不可修改）：缺省、安全、安全(V2.0)
    /// </summary>
    public static class DroneParmSettingHelper
    {
        public static IEnumerable<DroneParmSetting> PreDroneParmSettings
        {
            get
            {
                yield return Create(App.LangMgr.GetResource("MacroDefaultDesc1"), App.LangMgr.GetResource("MacroDefaultDesc2"), 15, 15, 18);
                yield return Create(App.LangMgr.GetResource("MacroDefaultSafety1"), App.LangMgr.GetResource("MacroDefaultSafety2"), 15, 30, 10);
                yield return Create(App.LangMgr.GetResource("MacroDefaultSafety1") + "(V2.0)", App.LangMgr.GetResource("MacroDefaultSafety2"), 15, 30, 10);
            }
        }

        private static DroneParmSetting Create(string name, string description, double takeOffHeight, double returnHeight, double speed)
        {
            return new DroneParmSetting
            {
                Name = name,
                Description = description,
                TakeOffHeight = takeOffHeight,
                ReturnHeight = returnHeight,
                HorizontalCruiseSpeed = speed,
                MaxMicroControlFlySpeed = speed,
                LedStatus = Constraint.LedStatusOn,
                LowBatteryReturn = Constraint.LowBatteryReturnOn,
                DisConnectReturn = Constraint.DisConnectReturnOn,
                AutoVideo = Constraint.AutoVideoOn,
                CanModify = false
            };
        }
    }
}
