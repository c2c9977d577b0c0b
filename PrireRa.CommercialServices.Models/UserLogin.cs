namespace PrireRa.CommercialServices.Models
{
    /// <summary>
    /// 用户登录方式
    /// </summary>
    public enum UserLoginType
    {
        /// <summary>
        /// 电子邮箱
        /// </summary>
        Email,
        /// <summary>
        /// 手机号
        /// </summary>
        PhoneNumber,
        /// <summary>
        /// 微信
        /// </summary>
        Weixin,
        /// <summary>
        /// QQ
        /// </summary>
        QQ,
        /// <summary>
        /// Facebook
        /// </summary>
        Facebook,
        /// <summary>
        /// GooglePlus
        /// </summary>
        GooglePlus,
    }
}
