/*
 * Turns on the "File" and "Screen" loggers according to the startup context's DebugToFile and
 * DebugToScreen flags. When a flag is false, its logger is left untouched rather than disabled.
 */
using PriraTor.Core.Logging;
using PriraTor.Core.StartupAndExit;

namespace PriraTor.Desktop.StartupAndExit;

internal class DesktopEnabledLogs : IEnabledLogs
{
    private readonly StartupContext _startupContext;

    public DesktopEnabledLogs(StartupContext startup_context)
    {
        _startupContext = startup_context;
    }

    public void Activate()
    {
        if (_startupContext.DebugToFile)
            OILogController.SetLoggerEnabled("File", true);

        if (_startupContext.DebugToScreen)
            OILogController.SetLoggerEnabled("Screen", true);
    }
}
