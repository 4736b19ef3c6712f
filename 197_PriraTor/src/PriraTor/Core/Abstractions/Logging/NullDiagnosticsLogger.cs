/*
 * Diagnostics logger whose Log does nothing, for use where logging is not wanted.
 */
namespace PriraTor.Core.Abstractions.Logging
{
    public sealed class NullDiagnosticsLogger : IDiagnosticsLogger
    {
        public NullDiagnosticsLogger()
        {
        }

        /// <summary>
        /// Shared instance; the type holds no state, so one serves every caller.
        /// </summary>
        public static IDiagnosticsLogger Instance { get; } = new NullDiagnosticsLogger();

        public void Log()
        {
        }
    }
}
