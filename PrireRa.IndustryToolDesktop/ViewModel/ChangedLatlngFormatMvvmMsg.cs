namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// Latitude/longitude shown in degrees with decimals (D) or degrees, minutes and seconds (DMS).
    /// </summary>
    public enum LatlngFormatType
    {
        D,
        DMS,
    }

    /// <summary>
    /// The latitude/longitude format was changed in the software settings.
    /// </summary>
    public class ChangedLatlngFormatMvvmMsg
    {
        public LatlngFormatType Type { get; }

        public ChangedLatlngFormatMvvmMsg(LatlngFormatType type)
        {
            Type = type;
        }
    }
}
