// The instance form of SettingsUtil.SerialiseAndSaveAppSettings, as some of Core's callers write it.
using Microsoft.Extensions.Logging;
using PriraTor.Core.Settings;

namespace PriraTor.Core;

public static class AppContextSettingsExtensions
{
    public static System.Threading.Tasks.Task SerialiseAndSaveAppSettings(this Common.AppContext app_context, ILogger logger) =>
        SettingsUtil.SerialiseAndSaveAppSettings(app_context, logger);
}
