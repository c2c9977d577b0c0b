using System.Collections;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// 选中的飞行器(CopterModel列表)已变更
    /// </summary>
    public class SelectedCopterModelsChangedMvvmMsg
    {
        public IList SelectedCopterModels { get; set; }
    }
}
