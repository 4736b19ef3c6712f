/*
 * Two small providers: one exposes the application configuration, the other the configuration
 * file.
 */
namespace PriraTor.Core.Settings;

using PriraTor.Configuration.Models;
using PriraTor.Settings;

public interface IApplicationSettingsProvider
{
    ApplicationConfiguration AppConfig { get; }
}

public interface IConfigFileProvider
{
    IConfigFile ConfigFile { get; }
}
