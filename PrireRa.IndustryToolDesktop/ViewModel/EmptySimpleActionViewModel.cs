/*
 * Implements SimpleActionViewModelBase with empty load, unload and reset methods, so only the base
 * defaults ever apply.
 */
namespace PrireRa.IndustryToolDesktop.ViewModel
{
    internal class EmptySimpleActionViewModel : SimpleActionViewModelBase
    {
        #region 构造函数

        public EmptySimpleActionViewModel()
        {
        }

        #endregion

        #region 公共函数区

        public override void ClearAndReset()
        {
        }

        public override void OnLoadUI()
        {
        }

        public override void OnUnloadUI()
        {
        }

        #endregion
    }
}
