namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// Save a point of the map as a favourite way-point (sent by CollectionWaypointViewModel).
    /// </summary>
    public class DesireToSaveAsFavWaypointMvvmmsg
    {
        public string Name { get; set; }
        public double Lat { get; set; }
        public double Lng { get; set; }
        public float Alt { get; set; }
    }
}
