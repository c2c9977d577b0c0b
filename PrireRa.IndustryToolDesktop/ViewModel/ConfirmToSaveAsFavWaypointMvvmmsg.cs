namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// Ask the user to confirm a point to save as a favourite way-point (the flight screen sends it to CollectionWaypointViewModel).
    /// </summary>
    public class ConfirmToSaveAsFavWaypointMvvmmsg
    {
        public string Name { get; set; }
        public double Lat { get; set; }
        public double Lng { get; set; }
        public float Alt { get; set; }
    }
}
