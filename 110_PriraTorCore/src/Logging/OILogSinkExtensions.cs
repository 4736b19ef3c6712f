using Serilog;
using Serilog.Configuration;
using Serilog.Events;
using System;

namespace PriraTor.Core.Logging
{
    /// <summary>
    /// Serilog OILogSink extension methods to allow writting to the OI log in Serilog style.
    /// </summary>
    public static class OILogSinkExtensions
    {
        /// <summary>
        /// Adds the OILogSink to Serilog logger configuration.
        /// </summary>
        /// <param name="loggerConfiguration">The logger sink configuration.</param>
        /// <param name="formatProvider">The format provider used in string formatting.</param>
        /// <returns>A logger configuration with the OILogSink with debug level events allowed.</returns>
        public static LoggerConfiguration OILogSink(
            this LoggerSinkConfiguration loggerConfiguration,
            IFormatProvider formatProvider = null)
        {
            // Verbose lets every event reach the sink; the effective filtering is left to the
            // level switch and the manager.
            return loggerConfiguration.Sink(
                new global::PriraTor.Core.Logging.OILogSink(formatProvider),
                LogEventLevel.Verbose,
                null);
        }
    }
}
