/*
 * Holds the repairable warning type as a settable property, with no further logic.
 */
namespace PrireRa.IndustryToolDesktop.Models
{
    public class RepairableWarningInfo
	{
        public RepairableWarningType Type { get; set; }
	}
}
