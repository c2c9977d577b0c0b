/*
 * Holds three sub-mode offset constants and an IsAvatar extension that reports whether a
 * CopterState is one of two avatar hover states.
 */
using System.Runtime.CompilerServices;

namespace PrireRa.Copters
{
    public static class ModeExtension
    {
        public const ushort QUADROTOR_RTL_SUB_MODE_OFFSET = 100;
        public const ushort QUADROTOR_GUIDED_SUB_MODE_OFFSET = 200;
        public const ushort VTOL_SUB_MODE_OFFSET = 1000;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsAvatar(this CopterState state)
        {
            // Only QHoverAvatar and VtolFwHoverAvatar return true. Any other value, including one
            // outside the enum's defined members, falls to default and returns false.
            switch (state)
            {
                // Q_Hover_Ctrl_Avatar
                case CopterState.QHoverAvatar:
                // VA_Hover_Ctrl_Avatar
                case CopterState.VtolFwHoverAvatar:
                    return true;
                default:
                    return false;
            }
        }
    }
}
