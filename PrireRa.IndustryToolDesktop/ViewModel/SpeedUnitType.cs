/*
 * Names three speed units, with fixed numeric values 0, 1 and 2.
 */
namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public enum SpeedUnitType
    {
        Km_h = 0,
        M_s = 1,
        Mph = 2
    }
}
