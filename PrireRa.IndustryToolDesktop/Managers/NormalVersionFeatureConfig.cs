namespace PrireRa.IndustryToolDesktop.Managers
{
    /// <summary>
    /// 普通版本的功能配置(ViewModelLocator 注册): 与官方版本相同的界面功能
    /// </summary>
    public class NormalVersionFeatureConfig : OfficialVersionFeatureConfig
    {
    }
}
