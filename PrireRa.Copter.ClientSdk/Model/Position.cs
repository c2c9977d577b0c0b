namespace PrireRa.Copter.ClientSdk.Model
{
    /// <summary>
    /// 飞机位置
    /// </summary>
    public class Position
    {
        /// <summary>
        /// 纬度（单位：度）
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// 经度（单位：度）
        /// </summary>
        public double Longitude { get; set; }

        /// <summary>
        /// 海拔（单位：米）
        /// </summary>
        public double Altitude { get; set; }

        /// <summary>
        /// 离起飞点距离（相对高度，单位：米）
        /// </summary>
        public double Elevation { get; set; }

        /// <summary>
        /// 飞机与Home点的2D距离（水平距离，单位：米）
        /// </summary>
        public ushort FlightDistance2D { get; set; }
    }
}
