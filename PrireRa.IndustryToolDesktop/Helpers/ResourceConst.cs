namespace PrireRa.IndustryToolDesktop.Helpers
{
    /// <summary>
    /// Keys of the language strings AboutSoftwareViewModel shows (App.LangMgr.GetResource).
    /// </summary>
    public static class ResourceConst
    {
        public const string HINT_ALREADY_LATEST_VERSION = nameof(HINT_ALREADY_LATEST_VERSION);
        public const string HINT_VERSION_UPDATE_FAILED = nameof(HINT_VERSION_UPDATE_FAILED);
        public const string CHECK_INTERNET = nameof(CHECK_INTERNET);
        public const string MESSAGE_CAPTION = nameof(MESSAGE_CAPTION);
        public const string UPGRADE_DESCRIPTION = nameof(UPGRADE_DESCRIPTION);
    }

    /// <summary>
    /// Keys of application resources (Application.TryFindResource).
    /// </summary>
    public static class ResourceKeyConst
    {
        public const string URL_DOWNLOAD = nameof(URL_DOWNLOAD);
    }
}
