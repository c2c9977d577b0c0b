/*
 * Adds to ParamModel an OldValue kept as a plain field and an IsModified flag; only the flag
 * raises PropertyChanged, so bindings are not told when OldValue changes.
 */
using GalaSoft.MvvmLight;

namespace PrireRa.IndustryToolDesktop.Models
{
    /// <summary>
    /// pid参数
    /// </summary>
    public class PIDParamModel : ParamModel
    {
        float _OldValue;
        /// <summary>
        /// 上次修改之前的值
        /// </summary>
        public float OldValue { get => _OldValue; set => _OldValue = value; }
        bool _IsModified;
        /// <summary>
        /// 是否修改了
        /// </summary>
        public bool IsModified
        {
            get => _IsModified;
            set
            {
                // MvvmLight's Set assigns the field and raises PropertyChanged only when the new
                // value differs from the stored one.
                base.Set<bool>(nameof(IsModified), ref _IsModified, value);
            }
        }
    }
}
