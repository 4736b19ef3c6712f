using System.IO.Abstractions;
using Autofac;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Migrations;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Encryption;

namespace WebApps.Admin.Tests.SettingsMigrations;

/// <summary>
/// The settings migrator as the web app's bootstrap runs it on start (089's SettingsModule
/// registers it over the container that holds the migrations).
/// </summary>
public sealed class SettingsMigratorTests : IDisposable
{
    private readonly string _root = Path.Combine(Path.GetTempPath(), $"migrations-{Guid.NewGuid():N}");

    public void Dispose()
    {
        if (Directory.Exists(_root))
            Directory.Delete(_root, true);
    }

    [Fact]
    public async Task An_older_settings_file_is_migrated_and_stamped_with_the_migration_version()
    {
        Directory.CreateDirectory(_root);
        var path = Path.Combine(_root, "settings.xml");
        var fileSystem = new FileSystem();
        var old = new SettingsManager(path, Path.Combine(_root, "backups"), fileSystem, null);
        old.Cached.Version = "3.6.0";
        old.Cached.GeneralSettings.OtherAdminUsers = "jo;al";
        old.Cached.AuthenticationSettings.ServiceKey = "legacy-key";
        await old.Save(true);

        var settings = new SettingsManager(path, Path.Combine(_root, "backups"), fileSystem, null);
        var builder = new ContainerBuilder();
        builder.RegisterInstance(settings);
        builder.RegisterInstance<IEncryptionHelper>(new LegacyEncryptionHelper(fileSystem, Path.Combine(_root, "encryption.key")));
        builder.RegisterType<InitialMigration>().AsSelf();
        await using var container = builder.Build();

        await new SettingsMigrator(path, fileSystem, container, settings).RunPostloadMigrations();

        var migrated = new SettingsManager(path, Path.Combine(_root, "backups"), fileSystem, null).Cached;
        Assert.Equal("3.7.0", migrated.Version);
        Assert.Null(migrated.GeneralSettings.OtherAdminUsers);
        Assert.Equal(new[] { "jo", "al" }, migrated.AdminPermissions.OtherAdminUserAccess.Where(a => a.IsSuperAdmin).Select(a => a.UserId));
        Assert.Equal("legacy-key", Assert.Single(migrated.ServiceKeySettings.ServiceKeys).Key);
        Assert.Null(migrated.AuthenticationSettings.ServiceKey);
    }
}
