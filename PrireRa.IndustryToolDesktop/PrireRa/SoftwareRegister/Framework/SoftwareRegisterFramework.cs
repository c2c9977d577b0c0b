namespace PrireRa.SoftwareRegister.Framework
{
    /// <summary>
    /// 注册结果: 本地校验许可证与在线注册服务器返回的结果码
    /// </summary>
    public enum RegisterErrorCode
    {
        None,
        RegisterSucceed,
        Failed,
        Expires,
        TrailExpires,
        KeyFormatError,
        ServerConnectFail,
        ServerRespondError,
        ServerErrorContext,
        InputNull,
        InputError,
        InputExceeding32Bits,
        HadUsed,
        NetworkError,
        PlatformVerificationFailed,
        UnknownExceptionFromPlatform,
        UnRegisterFailed,
        NoRegistered,
        WiFiConnectionFailed,
        WiFiConnectionError,
        WiFiConnectionTimeOut,
        RequestRegisteredFailed,
        RequestRegisteredTimeOut,
        InfoGetFailed,
        AuthServeFailed,
        AuthServiceTimeout
    }

    /// <summary>
    /// 许可证类型: 许可证明文 "机器码|类型|期限|等级" 的第二段
    /// </summary>
    public enum RegType
    {
        Infinite,
        Trial,
        Expires,
        InvalideLicense
    }

    /// <summary>
    /// 授权等级: 许可证明文的第四段
    /// </summary>
    public enum LevelType
    {
        UnRegister,
        Trial,
        Unlimited,
        Developer
    }

    /// <summary>
    /// 保存的许可证 = 32 位注册码 + DES 密文(Base64); 拆出密文与解密用的注册码
    /// </summary>
    public static class LicenseConverter
    {
        public const int KeyLength = 32;

        public static void ToSourceLicense(string licenseConfused, ref string licenseSource, ref string key)
        {
            key = licenseConfused.Substring(0, KeyLength);
            licenseSource = licenseConfused.Substring(KeyLength);
        }
    }
}
