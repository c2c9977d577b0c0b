/*
 * An immutable message carrying two flags set once in the constructor. Unlike the copter messages,
 * it does not derive from CopterMessageBase and refers to no copter.
 */
namespace PrireRa.Messaging
{
    public class CopterStateAcceptsAvatarChangedMessage
    {
        private readonly bool _landingStateAcceptsAvatar;
        public bool LandingStateAcceptsAvatar => _landingStateAcceptsAvatar;

        private readonly bool _returnLandingAcceptsRollPitchControl;

        public bool ReturnLandingAcceptsRollPitchControl => _returnLandingAcceptsRollPitchControl;

        public CopterStateAcceptsAvatarChangedMessage(
            bool landingStateAcceptsAvatar, 
            bool returnLandingAcceptsRollPitchControl)
        {
            _landingStateAcceptsAvatar = landingStateAcceptsAvatar;
            _returnLandingAcceptsRollPitchControl = returnLandingAcceptsRollPitchControl;
        }
    }
}
