/*
 * Derived systems share one static Transformation, which the static constructor creates.
 */
using System.Runtime.CompilerServices;

namespace GeoUtility.GeoSystem.Base
{
    public abstract class BaseSystem
    { 
		internal static Transformation Transform { get; set; }

		static BaseSystem()
		{
			Transform = new Transformation();
		}

		/// <summary>
		/// Only types in this assembly can derive, because this constructor is internal.
		/// </summary>
		internal BaseSystem()
		{
		}
    }
}
