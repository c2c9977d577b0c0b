/*
 * Battery model built on EHObservableObject. HasBmsError and BMSVersion store their values through
 * the inherited Set, together with their property names. ErrorsInfo exposes one BMSErrorsInfo that
 * is created in the constructor and never replaced.
 */
using System.Runtime.CompilerServices;

namespace PrireRa.Models
{
    // 增加电池
    public class BMS : EHObservableObject
    {
        private bool _HasBmsError = false;
        private BMSVersionType _BMSVersion;
        private readonly BMSErrorsInfo _errorsInfo;

        public bool HasBmsError
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _HasBmsError; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Set receives the field by reference plus the name from nameof, so renaming the
                // property keeps the name passed to Set in step.
                Set(nameof(HasBmsError), ref _HasBmsError, value);
            }
        }

        // H48增加新的电池系统
        public BMSVersionType BMSVersion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _BMSVersion; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Set(nameof(BMSVersion), ref _BMSVersion, value);
            }
        }


        /// <summary>
        /// 增加电池详细错误信息
        /// </summary>
        public BMSErrorsInfo ErrorsInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _errorsInfo; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BMS()
        {
            // BindingParamsDic runs before _errorsInfo is assigned, so ErrorsInfo is still null
            // during that call.
            this.BindingParamsDic();
            _errorsInfo = new BMSErrorsInfo();
        }
    }
}
