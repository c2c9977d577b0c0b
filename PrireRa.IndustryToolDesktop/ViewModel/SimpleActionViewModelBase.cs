/*
 * Abstract base for simple action view models. It supplies a blue line brush and a stroke width
 * for drawing, starts with the execute button enabled, and requires subclasses to implement load,
 * unload and reset hooks.
 */
using PrireRa.IndustryToolDesktop.Models;
using GalaSoft.MvvmLight;
using System.Windows.Media;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public abstract class SimpleActionViewModelBase : ViewModelBase
    {
        #region 字段定义区
        protected const int LINE_STROKE_THICKNESS = 2;
        protected Brush LINE_BRUSH;

        private bool _IsExecuteButtonEnabled;
        private CopterModel _copterModel;
        #endregion

        #region 属性定义区

        public bool IsExecuteButtonEnabled { get => this._IsExecuteButtonEnabled; set => this.Set(() => this.IsExecuteButtonEnabled, ref this._IsExecuteButtonEnabled, value); }

        /// <summary>
        /// This is a plain field assignment, so changing CopterModel raises no property-changed
        /// notification.
        /// </summary>
        public CopterModel CopterModel { get => this._copterModel; set => this._copterModel = value; }

        #endregion

        #region 构造函数

        protected SimpleActionViewModelBase()
        {
            this.LINE_BRUSH = new SolidColorBrush(Color.FromRgb(0, 126, 255));
            this._IsExecuteButtonEnabled = true;

        }

        #endregion

        #region 公共函数区
        public abstract void OnLoadUI();
        public abstract void OnUnloadUI();


        public abstract void ClearAndReset();

        /// <summary>
        /// Does nothing here; subclasses may override it.
        /// </summary>
        public virtual void Dispose()
        {

        }
        #endregion
    }
}
