namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// 授权等级(SoftwareRegisterHelper.LevelType)已变更
    /// </summary>
    public class LevelTypeChangedMvvmMsg
    {
    }
}
