/*
 * Defines a GMap marker that also carries an address string and an integer index, for search
 * results shown on the map.
 */
using GMap.NET;
using GMap.NET.WindowsPresentation;

namespace PrireRa.IndustryToolDesktop.Models
{
    public class SearchGMapMarker : GMapMarker
    {
        public string Address { get; set; }

        public int Index { get; set; }

        public SearchGMapMarker(PointLatLng pos) : base(pos)
        {
        }
    }
}
