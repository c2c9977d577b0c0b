/*
 * A SensorBase accelerometer model whose constructor only calls BindingParamsDic on itself.
 */
using System.Runtime.CompilerServices;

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
