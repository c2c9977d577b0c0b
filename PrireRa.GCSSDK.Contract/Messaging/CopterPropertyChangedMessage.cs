/*
 * Carries a copter and a property name fixed at construction; the name is stored as given, with no
 * check that such a property exists.
 */
using PrireRa.Copters;

namespace PrireRa.Messaging
{
    public class CopterPropertyChangedMessage : CopterMessageBase
    {
        private readonly string _propertyName;

        public CopterPropertyChangedMessage(ICopter copter, string propertyName)
            : base(copter)
        {
            _propertyName = propertyName;
        }

        public string PropertyName
        {
            get { return _propertyName; }
        }
    }
}
