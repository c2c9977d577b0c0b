/*
 * A SensorBase barometer model whose constructor, like Accelerometer's, only calls
 * BindingParamsDic on itself.
 */
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using PrireRa.Models;


namespace PrireRa.Models
{
    public class Barometer : SensorBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Barometer()
        {
            this.BindingParamsDic();
        }
    }
}
