using GMap.NET;
using PrireRa.IndustryToolDesktop.Models;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class SetGoPointMvvmMsg
    {
        public PointLatLng Position { get; protected set; }
        public CopterModel CopterModel { get; protected set; }

        public SetGoPointMvvmMsg(PointLatLng position, CopterModel cpm)
        {
            Position = position;
            CopterModel = cpm;
        }
    }
}
