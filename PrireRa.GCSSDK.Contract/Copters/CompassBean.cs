/*
 * Holds six float values that the constructor takes once, in the order xacc, yacc, zacc, xmag,
 * ymag, zmag. The setters are private, so the values cannot change after construction.
 */
using System.Runtime.CompilerServices;

namespace PrireRa.Copters
{
	public class CompassBean
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CompassBean(float xacc1,float yacc1,float zacc1,float xmag1,float ymag1,float zmag1)
        {
            // Parameters map to properties one to one and in order. Because all six are floats,
            // swapped arguments at a call site compile without error and silently swap the values.
            xacc = xacc1;
            yacc = yacc1;
            zacc = zacc1;
            xmag = xmag1;
            ymag = ymag1;
            zmag = zmag1;
       }
        public float xacc { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public float yacc { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public float zacc { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public float xmag { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public float ymag { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public float zmag { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
    }
}
