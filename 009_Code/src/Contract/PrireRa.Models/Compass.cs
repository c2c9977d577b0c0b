using System.Runtime.CompilerServices;
using PrireRa.Helpers;
using ProtectionRuntime = eKuS7MbFL8LqLnX6Gr.ekBUWa6FD92LbYK26j;

namespace PrireRa.Models
{
    public class Compass : SensorBase
    {
        #region 构造函数


        [MethodImpl(MethodImplOptions.NoInlining)]
        public Compass()
        {
            ProtectionRuntime.K03H0CdxIbtH9();
        }
        #endregion
    }
}
