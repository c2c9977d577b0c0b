/*
 * Generic event data that pairs an old value with a new one for any type T. Its accessors are
 * marked NoInlining, so the JIT compiles each one as a real call.
 */
namespace PrireRa.Copters
{
    using System;
    using System.Runtime.CompilerServices;

    public class ValueChangedEventArgs<T> : EventArgs
    {
        private T _newValue;
        private T _oldValue;

        /// <summary>
        /// The two values are never compared, so equal values are accepted and handlers cannot
        /// assume that something actually changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ValueChangedEventArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T NewValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _newValue;
            }
            // Both setters are public, so a handler can overwrite the values that later handlers
            // see.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _newValue = value;
            }
        }

        public T OldValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _oldValue;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _oldValue = value;
            }
        }
    }
}
