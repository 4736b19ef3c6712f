using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Settings;
using AppContext = PriraTor.Core.Common.AppContext;

namespace Desktop.Tests.Desktop;

/// <summary>
/// The desktop client's context as startup leaves it: application info set, a common data folder and
/// the settings file inside it, logging initialised.
/// </summary>
internal static class Desktop
{
    public static readonly Microsoft.Extensions.Logging.ILogger Log = Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance;

    public static AppContext Context(string common_data)
    {
        ApplicationInstance.SetApplicationInfo("PriraTor", ExecutableInfo.GetCurrent());
        Directory.CreateDirectory(common_data);
        var context = new AppContext
        {
            CommonDataFolder = common_data,
            AppConfig = new ApplicationConfiguration(),
            ConfigFile = new RobustIniConfig(Log) { FilePath = Path.Combine(common_data, "PriraTor.ini") },
        };
        context.OnLoggingInitialised(Log, PriraTor.Core.AuthorityServer.AuthorityServerClientFactoryOptionsDefaults.ForDesktop());
        return context;
    }
}
