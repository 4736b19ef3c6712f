/*
 * Replaces the plain OpenID secret in the cached authentication settings with the value returned
 * by the injected encryption helper. UpdateVersion then records the version and saves the
 * settings.
 */
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Attributes;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Interfaces;
using PriraTor.WebApps.Encryption;

namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.Migrations;

[SettingsMigration("EncryptSecretMigration", "3.8.18",
    "Encrypts secret in the settings file for openId")]
public class EncryptSecretMigration : ISettingsMigrationRunner
{
    private readonly SettingsManager _settingsManager;
    private readonly IEncryptionHelper _encryptionHelper;

    public EncryptSecretMigration(SettingsManager settingsManager, IEncryptionHelper encryptionHelper)
    {
        _settingsManager = settingsManager;
        _encryptionHelper = encryptionHelper;
    }

    public async Task Run()
    {
        // The secret is read from, and written back to, the same AuthenticationSettings object
        // held in the cache.
        var secret = _settingsManager.Cached.AuthenticationSettings.OpenIdSecret;
        // Null or empty secrets skip encryption and stay exactly as they were.
        if (!string.IsNullOrEmpty(secret))
        {
            var encryptedSecret = _encryptionHelper.Encrypt(secret);
            _settingsManager.Cached.AuthenticationSettings.OpenIdSecret = encryptedSecret;
        }
    }

    /// <summary>
    /// Saves the cached settings with the new version, so the encrypted secret reaches storage only
    /// at this point.
    /// </summary>
    public async Task UpdateVersion(string version)
    {
        _settingsManager.Cached.Version = version;
        await _settingsManager.Save(true);
    }
}
