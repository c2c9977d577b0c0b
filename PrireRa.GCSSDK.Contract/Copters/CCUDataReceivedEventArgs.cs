/*
 * Event data that carries a received byte buffer, a length and a CCU_ID, all set once in the
 * constructor. The protected setters mean only derived classes can change them afterwards.
 */
using System;
using System.Runtime.CompilerServices;

namespace PrireRa.Copters
{
    public class CCUDataReceivedEventArgs : EventArgs
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CCUDataReceivedEventArgs(byte[] data, int len,uint ccuID)
        {
            Data = data;
            // Len is stored as given, with no check against Data.Length.
            Len = len;
            CCU_ID = ccuID;
        }

        public byte[] Data { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] protected set; }
        public Int32 Len { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] protected set; }
        public UInt32 CCU_ID { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] protected set; }
    }
}
