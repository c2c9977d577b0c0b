namespace PrireRa.IndustryToolDesktop.Models
{
    /// <summary>
    /// A warning the user can repair from the flight screen (RepairableWarningInfo.Type)
    /// </summary>
    public sealed class RepairableWarningType
    {
        public const string BatBatteryProtected_KeyWord = "Battery protected";

        public static readonly RepairableWarningType BatBatteryProtected = new RepairableWarningType();

        public static readonly RepairableWarningType BatteryIssue = new RepairableWarningType();
    }
}
