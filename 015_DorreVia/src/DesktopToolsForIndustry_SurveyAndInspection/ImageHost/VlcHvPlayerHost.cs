using PrireRa.ImageControl;
namespace PrireRa.IndustryToolDesktop
{
    class VlcHvPlayerHost:ProcessPlayHostBase
    {
        public override void StopZoomIn()
        {
        }

        public override void StopZoomOut()
        {
        }

        public override void ZoomIn()
        {
        }

        public override void ZoomOut()
        {
        }
    }
}
