// Written for the build: Startup configures the app's Serilog logger through this class, and the administration
// log-level API reads, sets and resets its level switch (Information until changed). The logger writes to the console
// and to a file a day in App_Data/Logs, the folder the administration's log handlers list and read.
using Microsoft.Extensions.Configuration;
using Serilog;
using Serilog.Core;
using Serilog.Events;

namespace PriraTor.WebApps.Web;

public static class LoggerConfiguration
{
    public static LoggingLevelSwitch LevelSwitch { get; } = new(LogEventLevel.Information);

    /// <summary>Builds the global logger from the "Serilog" section of the settings, its level under the switch.</summary>
    public static void Configure(IConfiguration configuration)
    {
        Log.Logger = new Serilog.LoggerConfiguration()
            .ReadFrom.Configuration(configuration)
            .MinimumLevel.ControlledBy(LevelSwitch)
            .Enrich.FromLogContext()
            .WriteTo.Console()
            .WriteTo.File(new Helpers.PathResolverHelper(configuration).Resolve("~/App_Data/Logs/log-.log"), rollingInterval: RollingInterval.Day)
            .CreateLogger();
    }
}
