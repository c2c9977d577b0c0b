using System.Runtime.CompilerServices;
using PrireRa.Resources;

namespace PrireRa.Models
{
    public class Accelerometer : SensorBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Accelerometer()
        {
            this.BindingParamsDic();
        }
    }
}
