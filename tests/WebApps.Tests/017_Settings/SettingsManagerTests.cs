/*
 * Sets values in several sections of a settings manager's cached model and saves them to an XML
 * file in a temporary folder. A second manager on the same paths then reads its cached model back,
 * as on a restart.
 */
using System.IO.Abstractions;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;

namespace WebApps.Tests.Settings;

/// <summary>
/// The site settings file: saved through SettingsManager and read back by a fresh one, as the web
/// app does on restart.
/// </summary>
public class SettingsManagerTests : IDisposable
{
    /// <summary>
    /// The test creates the folder itself, so Dispose checks that it exists before deleting it.
    /// </summary>
    private readonly string _root = Path.Combine(Path.GetTempPath(), $"settings-{Guid.NewGuid():N}");

    public void Dispose()
    {
        if (Directory.Exists(_root))
        {
            Directory.Delete(_root, true);
        }
    }

    /// <summary>
    /// Each call builds a new manager, so the second one starts from the saved file and not from
    /// the first one's memory.
    /// </summary>
    private SettingsManager manager() =>
        new(Path.Combine(_root, "settings.xml"), Path.Combine(_root, "backups"), new FileSystem(), null);

    [Fact]
    public async Task Saved_settings_are_read_back_after_a_restart()
    {
        Directory.CreateDirectory(_root);
        var first = manager();
        first.Cached.GeneralSettings.AdminPassword = "encrypted-admin";
        first.Cached.NotificationSettings.SmtpSecurity = SmtpSecurity.StartTls;
        first.Cached.AuthenticationSettings.OAuthProviderId = Guid.Parse("6f1c2a55-8d0e-4b7a-9a53-1f7de0c9b2a4");
        first.Cached.LocalUsersSettings.Users.Add(new LocalUser { UserName = "jdoe", EmailAddress = "jdoe@example.test", Password = "x" });
        first.Cached.LocalUsersSettings.Groups.Add(new LocalGroup { Name = "Accounts", Members = { "jdoe" } });
        await first.Save();

        var restarted = manager().Cached;

        Assert.Equal("encrypted-admin", restarted.GeneralSettings.AdminPassword);
        // StartTls is read back as Explicit, and the saved file holds the element with that name.
        Assert.Equal(SmtpSecurity.Explicit, restarted.NotificationSettings.SmtpSecurity);
        Assert.Equal(Guid.Parse("6f1c2a55-8d0e-4b7a-9a53-1f7de0c9b2a4"), restarted.AuthenticationSettings.OAuthProviderId);
        Assert.Equal("jdoe@example.test", Assert.Single(restarted.LocalUsersSettings.Users).EmailAddress);
        Assert.Equal("jdoe", Assert.Single(Assert.Single(restarted.LocalUsersSettings.Groups).Members));
        Assert.Contains("<SmtpSecurity>Explicit</SmtpSecurity>", File.ReadAllText(Path.Combine(_root, "settings.xml")));
    }
}
