/*
 * DPI awareness contexts carrying the same negative values as the Windows DPI_AWARENESS_CONTEXT
 * handles; Unspecified is 0, which matches no platform context.
 */
namespace Devart.Shell.Core.Utils
{
    public enum DpiAwarenessContext
    {
        DPI_AWARENESS_CONTEXT_UNSPECIFIED = 0,
        DPI_AWARENESS_CONTEXT_UNAWARE = -1,
        DPI_AWARENESS_CONTEXT_SYSTEM_AWARE = -2,
        DPI_AWARENESS_CONTEXT_PER_MONITOR_AWARE = -3,
        DPI_AWARENESS_CONTEXT_PER_MONITOR_AWARE_V2 = -4,
    }
}
