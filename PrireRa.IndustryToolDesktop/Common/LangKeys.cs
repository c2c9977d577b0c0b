namespace PrireRa.IndustryToolDesktop.Common
{
    /// <summary>
    /// Keys of the string resources (StringResource/*.xaml) asked for by name.
    /// </summary>
    public static class LangKeys
    {
        // the same question PrireRaUnhookControlViewModel asks before it releases
        public const string IsContinueUnhook = "key_control_unhook_ask";
    }
}
