/*
 * Extends the fixed-wing parameter set with Q_WP_LOIT_SPEED, whose setter raises change
 * notification through Set.
 */
using GalaSoft.MvvmLight;

namespace PrireRa.IndustryToolDesktop.Models
{
    /// <inheritdoc/>
    public class VTOLCommonParams : FixedWingCommonParams
    {
        private ParamModel _Q_WP_LOIT_SPEED;
        /// <summary>
        /// 盘旋速度
        /// </summary>
        public ParamModel Q_WP_LOIT_SPEED
        {
            get => _Q_WP_LOIT_SPEED;
            set => Set(nameof(Q_WP_LOIT_SPEED), ref _Q_WP_LOIT_SPEED, value);
        }
    }
}
