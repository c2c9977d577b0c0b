namespace PrireRa.UserToolkit.Models
{
    /// <summary>
    /// 航点(MAVLink 任务项的字段)
    /// </summary>
    public class Locationwp
    {
        public byte options;
        public ushort id;
        public float p1, p2, p3, p4;
        public double lat, lng;
        public float alt;
    }
}
