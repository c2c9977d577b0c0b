/*
 * Declares a compass sensor model that adds no members beyond those of SensorBase.
 */
using System.Runtime.CompilerServices;
using PrireRa.Helpers;

namespace PrireRa.Models
{
    public class Compass : SensorBase
    {
        #region 构造函数


        [MethodImpl(MethodImplOptions.NoInlining)]
        public Compass()
        {
        }
        #endregion
    }
}
