/*
 * Contract for writing a diagnostics snapshot with no arguments.
 */
namespace PriraTor.Core.Abstractions.Logging
{
    public interface IDiagnosticsLogger
    {
        public void Log();
    }
}
