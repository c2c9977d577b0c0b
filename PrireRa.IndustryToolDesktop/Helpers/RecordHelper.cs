/*
 * Tracks which copter entities are registered for recording, using a concurrent dictionary keyed
 * by each model's EFEntity. Init, Release and Record have empty bodies.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.IndustryToolDesktop.Models;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace PrireRa.IndustryToolDesktop.Helpers
{
	using Copter = PrireRa.CommercialServices.Models.Copter;
	public static class RecordHelper
	{
		private static readonly ConcurrentDictionary<Copter, string> CopterMaps = new ConcurrentDictionary<Copter, string>();

		private static bool _isStarting = false;

		private static readonly ConcurrentQueue<RecordBinder> Queue = new ConcurrentQueue<RecordBinder>();

		private static CancellationTokenSource _tokenSource;
		private static readonly ManualResetEventSlim _signal = new ManualResetEventSlim(false);

		public static void Init()
		{
		}

		public static void Release()
		{
		}

		/// <summary>
		/// TryAdd leaves an existing entry untouched, so registering the same entity twice has no
		/// effect.
		/// </summary>
		public static void RegisterRecorder(this CopterModel copter)
		{
			CopterMaps.TryAdd(copter.EFEntity, string.Empty);
		}

		public static void UnregisterRecorder(this CopterModel copter)
		{
			CopterMaps.TryRemove(copter.EFEntity, out var _);
		}

		public static void Record(this CopterModel copterModel)
		{
		}
	}
}
