namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// The speed unit was changed in the software settings.
    /// </summary>
    public class ChangedSpeedUnitMvvmMsg
    {
        public SpeedUnitType Type { get; }

        public ChangedSpeedUnitMvvmMsg(SpeedUnitType type)
        {
            Type = type;
        }
    }
}
