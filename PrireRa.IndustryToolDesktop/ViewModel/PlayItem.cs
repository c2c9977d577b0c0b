/*
 * Holds one playable entry's name, file and thread id; only the playing flag notifies bound views
 * when it changes.
 */
using GalaSoft.MvvmLight;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class PlayItem : ObservableObject
    {
        private bool _IsPlaying;

        public string Name { get; set; }
        public string Filename { get; set; }

        public bool IsPlaying
        {
            get { return this._IsPlaying; }
            // Set stores the value and raises PropertyChanged only when it differs from the
            // current one.
            set { this.Set(() => IsPlaying, ref this._IsPlaying, value); }
        }

        public int PlayThreadId { get; set; }
    }
}
