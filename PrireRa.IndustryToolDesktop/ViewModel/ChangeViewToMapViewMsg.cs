namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>A simple action's view was chosen: the screen shows the map (declared nowhere; SimpleActionViewConverter sends it).</summary>
    public class ChangeViewToMapViewMsg
    {
    }
}
