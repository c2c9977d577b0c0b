/*
 * Manual commands numbered 0 to 20. The eight start-motion commands are 0 to 7 and their stop
 * counterparts follow in the same order, so a stop code equals its start code plus 8, for example
 * StopMovingUp 12 = StartMovingUp 4 + 8. Unlock 16 through Land 20 come last.
 */
namespace PrireRa.Copters
{
    using System.Runtime.Versioning;



    public enum CopterCommand
    {
        StartMovingForward,
        StartMovingBack,
        StartMovingLeft,
        StartMovingRight,
        StartMovingUp,
        StartMovingDown,
        StartRotatingAnticlockwise,
        StartRotatingClockwise,
        StopMovingForward,
        StopMovingBack,
        StopMovingLeft,
        StopMovingRight,
        StopMovingUp,
        StopMovingDown,
        StopRotatingAnticlockwise,
        StopRotatingClockwise,
        Unlock,
        Lock,
        TakeOff,
        ReturnToLaunch,
        Land
    }
}
