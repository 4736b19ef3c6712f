/*
 * Writes an ApplicationConfiguration out as INI, either into an existing config file or into a
 * UTF-8 stream. Both paths stamp the running application version onto the model, let SettingsUtil
 * add environment and license details to the target, serialise through IniSerialiser, drop empty
 * sections and then save. A serialisation failure returns its error messages and skips the save.
 */
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Settings;
using PriraTor.Settings.Serialisers.IniSerialisers;
using FluentResults;
using System.Text;

namespace PriraTor.Core.Settings;

public class AppConfigurationManager
{
    private readonly ILogger _logger;
    private readonly IApplicationInfo _applicationInfo;
    private readonly ApplicationLicense _license;

    public AppConfigurationManager(ILogger logger, IApplicationInfo application_info, ApplicationLicense license)
    {
        _logger = logger;
        _applicationInfo = application_info;
        _license = license;
    }

    public Result Save(ApplicationConfiguration app_config, IConfigFile config_file)
    {
        // The model is changed before serialising, so the version stamp stays on app_config even
        // when serialisation or the save later fails.
        app_config.ApplicationVersion = _applicationInfo.FullVersion;

        SettingsUtil.ApplyEnvironmentInfo(config_file, _license, _logger);

        var serialiser = new IniSerialiser(config_file, _logger);

        SerialiseResult ini_result = serialiser.Serialise(app_config);

        if (!ini_result.Succeeded)
        {
            return Result.Fail(ini_result.ErrorMessages);
        }

        // Reached only after serialisation succeeded; the boolean outcome of the save becomes a
        // failed Result with a fixed message.
        config_file.RemoveEmptySections();
        return Result.OkIf(config_file.Save(), "Save config file failed");
    }

    public Result SaveToStream(ApplicationConfiguration app_config, Stream stream)
    {
        app_config.ApplicationVersion = _applicationInfo.FullVersion;

        IniConfig ini_config = new (_logger);

        SettingsUtil.ApplyEnvironmentInfo(ini_config, _license, _logger);

        var serialiser = new IniSerialiser(ini_config, _logger);

        SerialiseResult ini_result = serialiser.Serialise(app_config);

        if (!ini_result.Succeeded)
        {
            return Result.Fail(ini_result.ErrorMessages);
        }

        ini_config.RemoveEmptySections();
        
        return Result.OkIf(ini_config.Save(stream, Encoding.UTF8), "Save config file to stream failed");
    }
}
