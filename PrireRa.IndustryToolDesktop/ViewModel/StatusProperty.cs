/*
 * Observable holder of one axis's five gimbal mode flags, each raising a change notification
 * through MvvmLight's Set. The view model fills the flags from a decoded status byte or from a
 * set-mode reply, and check boxes bind to them.
 */
using GalaSoft.MvvmLight;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class StatusProperty : ObservableObject
    {
        private bool _IsCANChannel;
        private bool _IsLocked;
        private bool _IsSmoothSoft;
        private bool _IsControlAsRate;
        private bool _IsFollowedHead;

        public bool IsCANChannel
        {
            get => _IsCANChannel;
            set => Set(() => IsCANChannel, ref _IsCANChannel, value);
        }

        public bool IsLocked
        {
            get => _IsLocked;
            set => Set(() => IsLocked, ref _IsLocked, value);
        }

        public bool IsSmoothSoft
        {
            get => _IsSmoothSoft;
            set => Set(() => IsSmoothSoft, ref _IsSmoothSoft, value);
        }

        public bool IsControlAsRate
        {
            get => _IsControlAsRate;
            set => Set(() => IsControlAsRate, ref _IsControlAsRate, value);
        }

        public bool IsFollowedHead
        {
            get => _IsFollowedHead;
            set => Set(() => IsFollowedHead, ref _IsFollowedHead, value);
        }
    }
}
