namespace PrireRa.IndustryToolDesktop.Managers
{
    /// <summary>
    /// What a report uploader sends for the copter
    /// </summary>
    public enum UploadAction
    {
        Track,
        TakeOff,
        Land,
    }
}
