/*
 * Declares a gyroscope sensor model with no members beyond those of SensorBase.
 */
using System.Runtime.CompilerServices;
using PrireRa.Helpers;

namespace PrireRa.Models
{
    public class Gyro : SensorBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Gyro()
        {
        }
    }
}
