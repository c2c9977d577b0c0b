/*
 * Overrides all four zoom start and stop methods of WorkerPlayerHost with empty bodies, so zoom
 * calls do nothing on this host.
 */
using PrireRa.ImageControl;
namespace PrireRa.IndustryToolDesktop
{
    class VlcHvPlayerHost:WorkerPlayerHost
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
