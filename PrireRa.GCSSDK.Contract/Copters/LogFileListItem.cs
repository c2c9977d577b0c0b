/*
 * Describes one log file entry with size, id, count and time fields. Offset and Bps store their
 * values through the base class Set method, passing their property names. The other properties are
 * plain auto-properties that bypass Set.
 */
using System;
using System.Runtime.CompilerServices;

namespace PrireRa.Copters
{
    public class LogFileListItem : EHObservableObject
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LogFileListItem()
        {
        }

        public DateTime TimeUtc { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public UInt32 Size { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public UInt16 Id { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public UInt16 NumOflogs { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public UInt16 LastLogNum { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// timeUtc is a uint separate from the DateTime TimeUtc, and nothing here converts between
        /// the two, so a caller sets each one on its own.
        /// </summary>
        public UInt32 timeUtc { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        private uint _offset;
        public uint Offset
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _offset; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Set(nameof(Offset), ref _offset, value); }
        }

        private uint _Bps;
        public uint Bps
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _Bps; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Set(nameof(Bps), ref _Bps, value); }
        }
    }
}
