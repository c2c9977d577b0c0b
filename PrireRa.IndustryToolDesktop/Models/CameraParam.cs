/*
 * A settings model for a camera that holds six integer values: ISO, resolution, picture quality,
 * video parameter, video quality and auto-record. Views bound to it are notified whenever one of
 * these values actually changes.
 */
using GalaSoft.MvvmLight;

namespace PrireRa.IndustryToolDesktop.Models
{
    [System.Serializable]
    public class CameraParam : ObservableObject
    {
        private int _isoValue;

        private int _resolutionValue;

        private int _picQualityValue;

        private int _videoParamValue;

        private int _videoQualityValue;

        private int _autoRecordValue;

        public int AutoRecordValue
        {
            get { return _autoRecordValue; }
            // MvvmLight's Set compares the old and new value, and raises PropertyChanged only when
            // they differ. The name string must match the property name exactly, or bound views
            // refresh the wrong member.
            set { Set("AutoRecordValue", ref _autoRecordValue, value); }
        }

        public int VideoQualityValue
        {
            get { return _videoQualityValue; }
            set { Set("VideoQualityValue", ref _videoQualityValue, value); }
        }

        public int VideoParamValue
        {
            get { return _videoParamValue; }
            set { Set("VideoParamValue", ref _videoParamValue, value); }
        }

        public int PicQualityValue
        {
            get { return _picQualityValue; }
            set { Set("PicQualityValue", ref _picQualityValue, value); }
        }

        public int ResolutionValue
        {
            get { return _resolutionValue; }
            set { Set("ResolutionValue", ref _resolutionValue, value); }
        }

        /// <summary>
        /// The values are plain ints with no range check here, so whatever a caller assigns is
        /// stored and announced unchanged.
        /// </summary>
        public int ISOValue
        {
            get { return _isoValue; }
            set { Set("ISOValue", ref _isoValue, value); }
        }
    }
}
