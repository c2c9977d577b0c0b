namespace PrireRa.CommercialServices.Models
{
    /// <summary>
    /// 用户权限等级
    /// </summary>
    public enum UserPermissionLevel
    {
        /// <summary>
        /// 监控员
        /// </summary>
        Monitor,
        /// <summary>
        /// 操作员
        /// </summary>
        Operator,
        /// <summary>
        /// 管理员
        /// </summary>
        Administrator,
        /// <summary>
        /// 超级用户
        /// </summary>
        SuperUser,
    }
}
