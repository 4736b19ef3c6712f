using Serilog;
using Serilog.Events;

namespace PriraTor.WebApps.FileManagement.Tool
{
    internal static partial class Tool
    {
        /// <summary>
        /// Sets the static Serilog logger that Startup and the runners write to.
        /// </summary>
        private static void bootstrapLogger()
        {
            Log.Logger = new LoggerConfiguration()
                .MinimumLevel.Is(LogEventLevel.Information)
                .WriteTo.Console()
                .CreateLogger();
        }
    }
}
