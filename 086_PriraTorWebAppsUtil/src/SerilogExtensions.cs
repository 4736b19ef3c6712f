/*
 * Adapts a Serilog logger to the Microsoft.Extensions.Logging ILogger through a provider, asking
 * it for a logger with a null category.
 */
using Microsoft.Extensions.Logging;
using Serilog.Extensions.Logging;

namespace PriraTor.WebApps.Util
{
    public static class SerilogExtensions
    {
        public static ILogger ToExtensionsLogger(this Serilog.ILogger logger)
        {
            var factory = new SerilogLoggerProvider(logger);

            return factory.CreateLogger(null);
        }
    }
}
