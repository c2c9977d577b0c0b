/*
 * Outcome of a mission read or write: a result type, optional Info text and, after a successful
 * read, the missions that were read. Static factories build each outcome. Canceled, Timeout and
 * plain Succeeded carry neither Info nor missions, Failed carries its error text, and the reading
 * result carries the missions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;

namespace PrireRa.Copters
{
	/// <summary>
	/// The debugger shows the type and the Info text, without the mission count.
	/// </summary>
	[DebuggerDisplay("{Type} {Info}")]
	public class MissionReadWriteResult
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MissionReadWriteResult(MissionReadWriteResultType type)
        {
            Type = type;
        }

        public IEnumerable<IMission> Missions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _Missions ?? Enumerable.Empty<IMission>(); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _Missions = value; }
        }
        public string Info { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public MissionReadWriteResultType Type { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MissionReadWriteResult CreateCanceledResult()
        {
            return new MissionReadWriteResult(MissionReadWriteResultType.Canceled);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MissionReadWriteResult CreateFailedResult(string errorInfo)
        {
            // Only the failed result sets Info; every other factory leaves it null.
            return new MissionReadWriteResult(MissionReadWriteResultType.Failed) { Info = errorInfo };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MissionReadWriteResult CreateSucceededResult()
        {
            return new MissionReadWriteResult(MissionReadWriteResultType.Succeeded);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MissionReadWriteResult CreateSucceededReadingResult(IEnumerable<IMission> missions)
        {
            return new MissionReadWriteResult(MissionReadWriteResultType.Succeeded) { Missions = missions };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MissionReadWriteResult CreateTimeoutResult()
        {
            return new MissionReadWriteResult(MissionReadWriteResultType.Timeout);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Count() walks the whole sequence on each call. For example, CreateFailedResult("no
            // ack").ToString() gives "Failed no ack 0".
            return string.Format("{0} {1} {2}", Type, Info, Missions?.Count() ?? 0);
        }

        /// <summary>
        /// Stays null unless a caller or CreateSucceededReadingResult assigns missions.
        /// </summary>
        private IEnumerable<IMission> _Missions;
    }
}
