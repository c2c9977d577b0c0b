/*
 * Base message type holding one settable copter reference, Target; derived message classes add no
 * data and differ only in type.
 */
namespace PrireRa.IndustryToolDesktop.ViewModel
{
    using PrireRa.Copters;
    using System.Runtime.CompilerServices;

    public abstract class CopterRefMvvmMsg
    {
        private ICopter _target;

        protected CopterRefMvvmMsg()
        {
        }

        public ICopter Target
        {
            get
            {
                return this._target;
            }
            set
            {
                this._target = value;
            }
        }
    }
}
