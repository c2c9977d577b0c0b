namespace PrireRa.IndustryToolDesktop.Managers
{
    /// <summary>
    /// Result of a UCloudHttpAPI call.
    /// </summary>
    public enum APIResult
    {
        Successed,
        Failed,
        NoResponsed,
        RequestFailed,
        SuccessedToVerify,
        FailedToVerify,
    }

    /// <summary>
    /// What a report uploader sends.
    /// </summary>
    public enum UploadAction
    {
        Track,
        TakeOff,
        Land,
    }

    /// <summary>
    /// A UCloud reply: msg_id, success and token.
    /// </summary>
    public class ResponseResult
    {
        public int MsgId { get; set; }
        public int Success { get; set; }
        public string Identity { get; set; }
    }
}
