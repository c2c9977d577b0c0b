/*
 * Edits one camera's parameters in a dialog by copying them first and writing them back only on
 * save. SelectedCamera must be set before the view loads. ViewLoadedCommand then copies the
 * camera's CameraParam into SelectedCameraParam for the view to edit. SaveCommand writes that copy
 * back to the camera and closes the window, while CancelCommand closes it and leaves the camera's
 * parameters untouched.
 */
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows;
using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// 为一个摄像头设置参数
    /// </summary>
    public class SetupForOneCameraViewModel : ViewModelBase
    {
        /// <summary>
        /// 相机
        /// </summary>
        private CameraModel _SelectedCamera;
        /// <summary>
        /// 选择相机参数
        /// </summary>
        private CameraParam _SelectedCameraParam;

        #region 命令
        /// <summary>
        /// 视图加载
        /// </summary>
        private ICommand _ViewLoadedCommand;
        public ICommand ViewLoadedCommand
        {
            get
            {
                return _ViewLoadedCommand = _ViewLoadedCommand ?? new RelayCommand(() =>
                {
                    // With no camera set, SelectedCameraParam keeps whatever value it already had.
                    if (SelectedCamera is not null)
                    {
                        // DeepCopy gives the view its own object, so edits made before cancelling
                        // do not reach the camera.
                        SelectedCameraParam = SelectedCamera.CameraParam.DeepCopy();
                    }
                });
            }
        }
        /// <summary>
        /// 取消命令
        /// </summary>
        private ICommand _CancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                return _CancelCommand = _CancelCommand ?? new RelayCommand<UIElement>(element =>
                {
                    var window = Window.GetWindow(element);
                    // Closing here drops the working copy. The null-conditional skips closing when
                    // the element has no window.
                    window?.Close();
                });
            }
        }
        /// <summary>
        /// 保存命令
        /// </summary>
        private ICommand _SaveCommand;
        public ICommand SaveCommand
        {
            get
            {
                return _SaveCommand = _SaveCommand ?? new RelayCommand<UIElement>(element =>
                {
                    // Hands the edited copy itself to the camera, replacing its CameraParam in one
                    // assignment before the window closes.
                    SelectedCamera.CameraParam = SelectedCameraParam;
                    var window = Window.GetWindow(element);
                    window?.Close();
                });
            }
        }
        #endregion


        #region 属性
        /// <summary>
        /// 相机
        /// </summary>
        public CameraModel SelectedCamera
        {
            get { return _SelectedCamera; }
            // MvvmLight's Set assigns the value and raises PropertyChanged only when the new value
            // differs from the old one.
            set { Set(ref _SelectedCamera, value); }
        }
        /// <summary>
        /// 选择相机参数
        /// </summary>
        public CameraParam SelectedCameraParam
        {
            get { return _SelectedCameraParam; }
            set { Set(ref _SelectedCameraParam, value); }
        }
        #endregion
    }
}
