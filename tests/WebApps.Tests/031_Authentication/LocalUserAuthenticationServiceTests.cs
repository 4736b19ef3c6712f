/*
 * Drives the local sign-in service against real collaborators: a key file and a settings file
 * under a temporary folder, an in-memory SQLite profile store and the settings-backed admin
 * permission service. The constructor seeds one local user with an encrypted password, and a group
 * containing that user, into the cached settings. Each test edits those cached settings before
 * calling service(), so every service instance is built over the state as it stands then. Sign-in
 * yields a claims principal whose role claims drive the admin checks, and UserLoggedIn writes the
 * profile that GetSummary reads back.
 */
using System.IO.Abstractions;
using System.Security.Claims;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Account.Profile.Sqlite.Services;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Permissions;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Authentication.Providers;
using PriraTor.WebApps.Encryption;

namespace WebApps.Tests.Authentication;

/// <summary>
/// The local sign-in provider over settings with encrypted passwords, the SQLite profile store
/// and the settings-backed admin permission service.
/// </summary>
public class LocalUserAuthenticationServiceTests : IDisposable
{
    /// <summary>
    /// A fresh folder per test class instance, so the key, settings and backup files of separate
    /// runs do not collide; Dispose deletes it recursively.
    /// </summary>
    private readonly string _root = Path.Combine(Path.GetTempPath(), $"auth-{Guid.NewGuid():N}");
    /// <summary>
    /// The in-memory database lives only while this connection stays open, so it is opened in the
    /// constructor and disposed after the context in Dispose.
    /// </summary>
    private readonly SqliteConnection _connection = new("Data Source=:memory:");
    private readonly StorageContext _context;
    private readonly LegacyEncryptionHelper _encryption;
    private readonly SettingsManager _settingsManager;
    private readonly ProfileService _profiles;

    public LocalUserAuthenticationServiceTests()
    {
        Directory.CreateDirectory(_root);
        var fileSystem = new FileSystem();
        // Passwords are stored through this helper, and the service is handed the same instance,
        // so the stored ciphertexts and the sign-in check use one key file.
        _encryption = new LegacyEncryptionHelper(fileSystem, Path.Combine(_root, "key"));
        // The tests change only the Cached copy of these settings and never save them.
        _settingsManager = new SettingsManager(Path.Combine(_root, "settings.xml"), Path.Combine(_root, "backups"), fileSystem, null);
        _connection.Open();
        _context = new SqliteStorageContext(new DbContextOptionsBuilder().UseSqlite(_connection).Options);
        // EnsureCreated builds the profile schema on the open in-memory connection; the schema
        // must exist before any profile is written.
        _context.Database.EnsureCreated();
        // NoPermissionCache answers clearing calls and throws on permission lookups, so a
        // profile-service path that reached a lookup would fail the test.
        _profiles = new ProfileService(_context, new NoPermissionCache(), _settingsManager.Cached,
            new ProfileUserDefinedService(_context, _settingsManager.Cached));

        // Edits are made on the cached settings object that is later handed to the service, so the
        // seeded user and group are visible without saving.
        var local = _settingsManager.Cached.LocalUsersSettings;
        local.Users.Add(new LocalUser { UserName = "jdoe", EmailAddress = "jdoe@example.test", DisplayName = "Jane Doe", Password = _encryption.Encrypt("s3cret!") });
        // Membership is by user name, and it is what later surfaces as the Accounts role claim.
        local.Groups.Add(new LocalGroup { Name = "Accounts", Members = { "jdoe" } });
    }

    public void Dispose()
    {
        // The context is disposed first, then the connection, which also discards the in-memory
        // database.
        _context.Dispose();
        _connection.Dispose();
        if (Directory.Exists(_root))
        {
            Directory.Delete(_root, true);
        }
    }

    /// <summary>
    /// A new service on every call, so a test can first change the cached settings (admin password,
    /// admin groups) and then have the service built over them.
    /// </summary>
    private LocalUserAuthenticationService service() => new(_settingsManager.Cached, _encryption,
        NullLogger<LocalUserAuthenticationService>.Instance, _profiles, new AdminPermissionService(_settingsManager));

    [Fact]
    public async Task A_local_user_signs_in_with_its_password_only_and_gets_a_profile()
    {
        var auth = service();

        // A wrong password returns false and leaves the out principal null; an unknown user name
        // is refused in the same way.
        Assert.False(auth.TryValidateUser("jdoe", "wrong", out var refused));
        Assert.Null(refused);
        Assert.False(auth.TryValidateUser("nobody", "s3cret!", out _));

        Assert.True(auth.TryValidateUser("jdoe", "s3cret!", out var user));
        Assert.Equal("jdoe", user.FindFirst(ClaimTypes.NameIdentifier)!.Value);
        // Group membership becomes a role claim, but that group alone grants no admin rights.
        Assert.True(user.IsInRole("Accounts"));
        Assert.False(auth.UserIsAdmin(user));

        // UserLoggedIn writes the profile, and its summary name comes from the local user's
        // display name.
        await auth.UserLoggedIn(user);
        Assert.Equal("Jane Doe", (await _profiles.GetSummary("jdoe")).Name);
    }

    [Fact]
    public void A_local_user_of_an_admin_group_signs_in_with_the_administrator_role_the_permission_checks_read()
    {
        var admins = _settingsManager.Cached.AdminPermissions;
        // The group is both allowed as an admin and given an access entry of type role keyed by
        // the group name; together these add the administrator role at sign-in.
        admins.OtherAdminUsers.AllowedGroups.Add(new AllowedGroups { GroupName = "Accounts" });
        admins.OtherAdminUserAccess.Add(new AdminUserPermissions { UserId = "Accounts", Type = "role", Permissions = ["apppages.pages.editall"] });

        Assert.True(service().TryValidateUser("jdoe", "s3cret!", out var user));
        Assert.True(user.IsInRole(GlobalAdmin.AdministratorRole));
    }

    [Fact]
    public void A_local_user_listed_as_an_admin_without_an_access_entry_signs_in_as_a_plain_user()
    {
        // Listing the user as allowed without any matching access entry is not enough: sign-in
        // adds no administrator role and UserIsAdmin stays false.
        _settingsManager.Cached.AdminPermissions.OtherAdminUsers.AllowedUsers.Add(new AllowedUsers { UserName = "jdoe" });
        var auth = service();

        Assert.True(auth.TryValidateUser("jdoe", "s3cret!", out var user));
        Assert.False(user.IsInRole(GlobalAdmin.AdministratorRole));
        Assert.False(auth.UserIsAdmin(user));
    }

    [Fact]
    public void The_built_in_admin_signs_in_only_while_an_admin_password_is_set()
    {
        // Before any admin password is set, the built-in admin name is refused.
        Assert.False(service().TryValidateUser("admin", "", out _));

        // The password is set on the cached settings, then a new service is built so that it reads
        // the encrypted value.
        _settingsManager.Cached.GeneralSettings.AdminPassword = _encryption.Encrypt("Adm1n!");
        var auth = service();

        Assert.False(auth.TryValidateUser("admin", "guess", out _));
        Assert.True(auth.TryValidateUser("admin", "Adm1n!", out var admin));
        Assert.True(auth.UserIsAdmin(admin));
        // GetUsers finds the built-in admin when filtered by its id; the Filter leaves every other
        // criterion null and the limit at zero.
        Assert.Equal("admin", Assert.Single(auth.GetUsers(new Filter("admin"))).Id);
    }

    /// <summary>
    /// A minimal search filter that carries only an id.
    /// </summary>
    private record Filter(string Id) : PriraTor.WebApps.Authentication.IUserSearchFilter
    {
        public string Term => null;
        public string Role => null;
        public string Email => null;
        public string Name => null;
        public int Limit => 0;
    }

    /// <summary>
    /// Permission cache for the profile service: clearing is a no-op and lookups throw
    /// NotSupportedException.
    /// </summary>
    private class NoPermissionCache : PriraTor.WebApps.IndexingPermissions.IIndexingPermissionCache
    {
        public Task<PriraTor.WebApps.IndexingPermissions.IUserPermissions> GetOrAddPermissions(System.Security.Principal.IPrincipal user, bool notificationPermission = false) => throw new NotSupportedException();
        public Task ClearPermissionsForUser(string userId) => Task.CompletedTask;
        public Task ClearPermissions() => Task.CompletedTask;
        public Task ClearQueueTypePermissions(Guid queueTypeId, string queueName) => Task.CompletedTask;
    }
}
