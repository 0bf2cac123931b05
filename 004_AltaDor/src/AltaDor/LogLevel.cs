/*
 * Log verbosity levels, rising from disabled to debug, and where log output is sent.
 */
using AltaDor.Platform.Internal;

namespace AltaDor
{
    public enum LogLevel
    {
        LogDisabled = 0,
        LogError    = 1,
        LogWarn     = 2,
        LogDebug    = 3,
    }

    public enum LogTarget
    {
        GUI = 0,
        Log = 1,
        None = 2,
    }
}
