/*
 * Holds a camera's image size in pixels, its focal length and its sensor dimensions as bindable
 * properties; each setter goes through MvvmLight's Set, which raises PropertyChanged only when the
 * new value differs from the stored one.
 */
using GalaSoft.MvvmLight;

namespace PrireRa.IndustryToolDesktop.Models
{
    public class CameraInfo : ObservableObject
    {
        private int _ImgWidth;
        private int _ImgHeight;
        private int _FocalLength;
        private float _SensorWidth;
        private float _SensorHeight;

        /// <summary>
        /// Passing nameof keeps the raised event name in step with the property name if it is
        /// renamed.
        /// </summary>
        public int ImgWidth { get => _ImgWidth; set => Set(nameof(ImgWidth), ref _ImgWidth, value); }
        public int ImgHeight { get => _ImgHeight; set => Set(nameof(ImgHeight), ref _ImgHeight, value); }
        public int FocalLength { get => _FocalLength; set => Set(nameof(FocalLength), ref _FocalLength, value); }
        public float SensorWidth { get => _SensorWidth; set => Set(nameof(SensorWidth), ref _SensorWidth, value); }
        public float SensorHeight { get => _SensorHeight; set => Set(nameof(SensorHeight), ref _SensorHeight, value); }
    }
}
