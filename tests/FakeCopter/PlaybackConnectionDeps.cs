// Lets 015's PlaybackConnection.cs (linked into this project; 015 is not built yet) compile here:
// its playing state, which 015 lacks, and the MvvmLight namespace it names without using.
namespace PrireRa.IndustryToolDesktop.Managers
{
    public enum PlaybackPlayState
    {
        Playing,
        Paused,
        Stopped,
    }
}

namespace GalaSoft.MvvmLight
{
}
