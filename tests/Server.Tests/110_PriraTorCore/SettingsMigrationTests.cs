/*
 * Checks that a settings migration that cannot save the settings file fails without changing the
 * running settings. Each test builds its context through UnsavableSettings, runs one migrator's
 * Execute and expects a failed result. The first test then checks that the upload still has its
 * EdrmsTab of "Objective7", and the theory checks that the same AppConfig instance is still in
 * place.
 */
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Settings.Migrations;
using AppContext = PriraTor.Core.Common.AppContext;

namespace Server.Tests.PriraTorCore;

/// <summary>
/// A settings migration run from the options screen, over the application's settings and settings file.
/// </summary>
public sealed class SettingsMigrationTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own temporary folder, which Dispose deletes along with
    /// everything in it.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("migrate-").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    [Fact]
    public void A_migration_whose_settings_file_cannot_be_saved_leaves_the_running_settings_as_the_file_holds_them()
    {
        var app_context = UnsavableSettings();

        var result = new ObjectivePluginToWebTalkPlusConnectorMigrator(NullLogger.Instance, ApplicationInstance.ApplicationInfo, app_context).Execute();

        Assert.True(result.IsFailed);
        Assert.Equal("Objective7", Assert.Single(app_context.AppConfig.Uploads).EdrmsTab);
    }

    [Theory]
    [InlineData(typeof(ObjectivePluginToNexusConnectorMigrator))]
    [InlineData(typeof(AlraViaContenServerConnectorToRestMigrator))]
    [InlineData(typeof(HPRecordsManagerConnectorToTrimNetMigrator))]
    [InlineData(typeof(ConfigureFieldEnhancementsForOptimalOcrResults))]
    public void Each_other_migration_whose_settings_file_cannot_be_saved_keeps_the_running_settings(Type migration)
    {
        var app_context = UnsavableSettings();
        var settings = app_context.AppConfig;

        // Every listed type is built with the same three constructor arguments, so each one needs
        // a matching constructor and must implement IMigrationTool.
        var result = ((IMigrationTool)Activator.CreateInstance(migration, NullLogger.Instance, ApplicationInstance.ApplicationInfo, app_context)!).Execute();

        Assert.True(result.IsFailed);
        // Assert.Same compares references, so the test fails even if an equal copy of the settings
        // replaces the original.
        Assert.Same(settings, app_context.AppConfig);
    }

    private AppContext UnsavableSettings()
    {
        ApplicationInstance.SetApplicationInfo("PriraTor", ExecutableInfo.GetCurrent());
        var settings = new ApplicationConfiguration();
        settings.Uploads.Add(new UploadConfiguration { Name = "Records", EdrmsTab = "Objective7" });
        // The settings file's folder is a file, so the save fails.
        File.WriteAllText(Path.Combine(_root, "Settings"), string.Empty);
        // The config file path runs through the plain "Settings" file written above, which is why
        // the save fails.
        return new AppContext { CommonDataFolder = _root, AppConfig = settings,
            ConfigFile = new PriraTor.Settings.RobustIniConfig(NullLogger.Instance) { FilePath = Path.Combine(_root, "Settings", "PriraTor.cfg") } };
    }
}
