namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// Whether a PTZ slider goes back to the middle when the mouse is released was changed in the software settings.
    /// </summary>
    public class PTZSliderParamChangedMvvmMsg
    {
        public enum PTZSliderType
        {
            Yaw,
            Pitch,
        }

        public enum ParamValue
        {
            NoMove,
            AutoMove,
        }

        public PTZSliderType Type { get; set; }

        public ParamValue Value { get; set; }
    }
}
