/*
 * An IEnabledLogs whose Activate does nothing.
 */
namespace PriraTor.Core.StartupAndExit;

internal class NullEnabledLogs : IEnabledLogs
{
    public void Activate()
    {
    }
}
