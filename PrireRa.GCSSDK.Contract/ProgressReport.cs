/*
 * A mutable value type that pairs a progress count, a total and a message, and derives a
 * whole-number percentage from the two counts. Because it is a struct, each copy is updated
 * separately.
 */
using System;
using System.Runtime.CompilerServices;

namespace PrireRa
{
    public struct ProgressReport
    {
        /// <summary>
        /// Integer arithmetic truncates: a Current of 37 with a Total of 120 gives 3700 / 120 = 30.
        /// A Total of zero yields 0 instead of throwing DivideByZeroException.
        /// </summary>
        public int CurrentPercent
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return Total != 0 ? Current * 100 / Total : 0; }
        }

        private int _Current;
        public int Current
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return _Current; }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set { _Current = value; }
        }

		private String _Message;
		public String Message
        {
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get { return _Message; }
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			set { _Message = value; }
        }

        public int Total
        {
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get { return _Total; }
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			set { _Total = value; }
        }
        private int _Total;
    }
}
