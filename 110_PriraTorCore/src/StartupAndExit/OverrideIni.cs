/*
 * Pairs a loaded INI configuration with a display name that logs use to report which override file
 * supplied a setting.
 */
using PriraTor.Settings;
using System.Diagnostics.CodeAnalysis;

namespace PriraTor.Core.StartupAndExit;

[SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Local")]
internal sealed class OverrideIni
{
    public string Name { get; }

    public IniConfig IniConfig { get; }

    public OverrideIni(IniConfig ini_config, string name)
    {
        IniConfig = ini_config;
        Name = name;
    }
}
