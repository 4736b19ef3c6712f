using PriraTor.Desktop.Settings;
using PriraTor.Settings;

namespace Desktop.Tests.Desktop;

/// <summary>
/// The instance selector saves renamed instances to the common data folder's override.ini, where the
/// startup reads Startup/InstanceName1, InstanceName2, ... (the presenter is a WPF window).
/// </summary>
public sealed class InstanceSelectorTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory("instances-").FullName;

    public void Dispose() => Directory.Delete(_folder, true);

    [Fact]
    public void Renamed_instances_are_saved_in_order_keeping_the_other_overrides()
    {
        var path = Path.Combine(_folder, "override.ini");
        File.WriteAllText(path, "[Startup]\nSettingsTemplateFolder=C:\\Templates\n");

        new OverrideIniWriter(path, Desktop.Log).SaveInstanceNames(["Scanning", "Routing"]);

        var ini = new IniConfig(Desktop.Log);
        ini.Load(path);
        Assert.Equal(("Scanning", "Routing", ""), (ini.GetSetting("Startup", "InstanceName1", ""),
            ini.GetSetting("Startup", "InstanceName2", ""), ini.GetSetting("Startup", "InstanceName3", "")));
        Assert.Equal("C:\\Templates", ini.GetSetting("Startup", "SettingsTemplateFolder", ""));
    }
}
