namespace PrireRa.IndustryToolDesktop.Managers
{
    /// <summary>
    /// Result of LoginManager.LoginAsync.
    /// </summary>
    public enum LoginErrorResultType
    {
        NoError,
        Undefined,
        Unauthorized,
        InvalidGrand,
        InvalidScope,
        NotFound404,
        FailedToConnectServer,
        NotSupportedToLogin,
        UnknowError,
    }

    /// <summary>
    /// Error of LoginManager.StopMavlinkAsync (null: logged out).
    /// </summary>
    public enum LogoutErrorResultType
    {
        Error_,
        ParseError,
        Error_InternalServerError,
    }
}
