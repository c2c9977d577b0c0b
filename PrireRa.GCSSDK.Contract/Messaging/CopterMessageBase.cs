using PrireRa.Copters;

namespace PrireRa.Messaging
{
    /// <summary>
    ///     Represents base for internal messages containg the Copter property.
    /// </summary>
    public class CopterMessageBase
    {
        public CopterMessageBase(ICopter copter)
        {
            this.Copter = copter;
        }

        /// <summary>
        /// Stored as given; the constructor does not reject null.
        /// </summary>
        public ICopter Copter { get; set; }
    }
}
