namespace MissionPlanner.Utilities
{
    /// <summary>
    /// 带高度和状态标记的经纬度点（测区航线规划的输入输出）
    /// </summary>
    public class PointLatLngAlt
    {
        public static readonly PointLatLngAlt Zero = new PointLatLngAlt();

        public double Lat { get; set; }
        public double Lng { get; set; }
        public double Alt { get; set; }
        public string Tag { get; set; }

        public PointLatLngAlt()
        {
        }

        public PointLatLngAlt(double lat, double lng, double alt, string tag)
        {
            Lat = lat;
            Lng = lng;
            Alt = alt;
            Tag = tag;
        }

        public static explicit operator GMap.NET.PointLatLng(PointLatLngAlt p)
        {
            return new GMap.NET.PointLatLng(p.Lat, p.Lng);
        }
    }
}
