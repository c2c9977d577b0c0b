using System.Runtime.CompilerServices;
using PrireRa.Helpers;
using ProtectionRuntime = eKuS7MbFL8LqLnX6Gr.ekBUWa6FD92LbYK26j;

namespace PrireRa.Models
{
    public class Gyro : SensorBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Gyro()
        {
            ProtectionRuntime.K03H0CdxIbtH9();
        }
    }
}
