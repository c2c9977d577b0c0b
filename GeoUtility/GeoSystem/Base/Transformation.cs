namespace GeoUtility.GeoSystem.Base
{
    internal class Transformation
    {
    }
}
