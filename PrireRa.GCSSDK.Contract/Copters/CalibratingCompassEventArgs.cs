/*
 * Mutable holder for the progress of a compass calibration: a list of FixedItem entries, a step
 * state, deviation values before and after, and a pass flag. It does not derive from EventArgs,
 * and its constructor sets nothing, so FixedItems is null until a caller assigns a list.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace PrireRa.Copters
{
    public class CalibratingCompassEventArgs
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CalibratingCompassEventArgs()
        {
        }

        public List<FixedItem> FixedItems { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public CompassCalibrationStepState State { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public double DeviationBefore { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public double DeviationAfter { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public bool IsPassedForCalibration { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
    }
}
