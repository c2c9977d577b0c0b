/*
 * Declares an empty helper class that has no members or behavior.
 */
namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class AMapHelper
    {
    }
}
