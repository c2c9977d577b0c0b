/*
 * Abstract base shared by the circle-angle, panorama and survey-grid actions; it adds no members.
 */
namespace PrireRa.CommercialServices.Models
{
    public abstract class CollectionFlightActionBase : FlightActionBase
    {
        /// <summary>
        /// Protected, so only subclasses can construct it.
        /// </summary>
        protected CollectionFlightActionBase()
        {

        }
    }
}
