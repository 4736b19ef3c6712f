using System.Security.Claims;
using System.Security.Principal;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.Account.Profile.Sqlite.Services;
using PriraTor.WebApps.Account.UserAudit;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.IndexingPermissions;

namespace WebApps.Tests.ProfileStore;

/// <summary>
/// The profile store over the SQLite storage context, joined as 089's ProfileModule registers it.
/// </summary>
public class ProfileServiceTests : IDisposable
{
    private readonly SqliteConnection _connection = new("Data Source=:memory:");
    private readonly StorageContext _context;
    private readonly RecordingPermissionCache _cache = new();
    private readonly ProfileService _profiles;

    public ProfileServiceTests()
    {
        // An in-memory SQLite database lives only while its connection is open. The connection is
        // therefore opened first, kept for the test and closed last, and EnsureCreated builds the
        // schema on it.
        _connection.Open();
        _context = new SqliteStorageContext(new DbContextOptionsBuilder().UseSqlite(_connection).Options);
        _context.Database.EnsureCreated();
        var settings = new SettingsModel();
        settings.AuthenticationSettings.InheritProviderManagers = true;
        _profiles = new ProfileService(_context, _cache, settings, new ProfileUserDefinedService(_context, settings));
    }

    public void Dispose()
    {
        _context.Dispose();
        _connection.Dispose();
    }

    private static ClaimsPrincipal signedIn(string id, string email, string name, string manager = null)
    {
        // The "test" authentication type makes the identity count as authenticated.
        var claims = new List<Claim> { new(ClaimTypes.NameIdentifier, id), new(ClaimTypes.Email, email), new(ClaimTypes.Name, name) };
        if (manager != null)
        {
            claims.Add(new Claim("http://norvetra.prirator.com.au/account/claims/manager", manager));
        }

        return new ClaimsPrincipal(new ClaimsIdentity(claims, "test"));
    }

    [Fact]
    public async Task A_local_user_is_created_found_and_audited()
    {
        var created = await _profiles.CreateLocalUserProfile("jdoe", "J.Doe@Example.test", "Jane Doe");

        var byId = await _profiles.GetSummary("jdoe");
        // An email with different casing still finds the profile, so email lookup ignores case.
        var byEmail = await _profiles.GetSummaryFromEmail("j.doe@example.TEST");
        Assert.Equal(created.Id, byId.Id);
        Assert.Equal("Jane Doe", byId.Name);
        Assert.Equal(created.Id, byEmail.Id);
        Assert.Null(await _profiles.GetSummary("nobody"));

        var audit = new UserLoginService(_context, _profiles);
        await audit.AddLoginRecord(signedIn("jdoe", "J.Doe@Example.test", "Jane Doe"), "10.1.1.1", "agent");
        var log = await _context.UserLoginLogs.SingleAsync();
        Assert.Equal(created.Id, log.ProfileId);
        Assert.Equal("Login", log.Action);
    }

    [Fact]
    public async Task Signing_in_again_updates_the_profile_and_a_new_manager_clears_cached_permissions()
    {
        // The manager's profile is created first so the manager link can resolve to its name.
        await _profiles.CreateLocalUserProfile("boss", "boss@x.test", "Boss");
        await _profiles.CreateOrUpdate(signedIn("u1", "u1@x.test", "First Name"));
        await _profiles.CreateOrUpdate(signedIn("u1", "u1@x.test", "Second Name", manager: "boss"));

        var profile = await _profiles.GetSummary("u1");
        Assert.Equal("Second Name", profile.Name);
        Assert.Equal("boss", profile.Manager);
        // The second sign-in updates u1 instead of adding a row, so boss plus u1 make two.
        Assert.Equal(2, await _context.Profiles.CountAsync());
        Assert.Equal("Boss", profile.ManagerProfile.Name);
        Assert.NotEmpty(_cache.Cleared);
    }

    [Fact]
    public async Task Moving_a_user_to_another_manager_clears_the_previous_managers_cached_permissions()
    {
        await _profiles.CreateLocalUserProfile("boss", "boss@x.test", "Boss");
        await _profiles.CreateLocalUserProfile("boss2", "boss2@x.test", "Second Boss");
        await _profiles.CreateLocalUserProfile("u2", "u2@x.test", "Second User");
        await _profiles.SetManager("u2", "boss");
        // Calls from the first assignment are dropped, so only the move itself is checked.
        _cache.Cleared.Clear();

        await _profiles.SetManager("u2", "boss2");

        Assert.Equal("boss2", (await _profiles.GetSummary("u2")).Manager);
        Assert.Contains("boss", _cache.Cleared);
    }

    /// <summary>
    /// Records which users' cached indexing permissions were dropped (056's cache is not in this build).
    /// </summary>
    private class RecordingPermissionCache : IIndexingPermissionCache
    {
        public List<string> Cleared { get; } = new();

        /// <summary>
        /// Throws, so any attempt to load permissions fails the test.
        /// </summary>
        public Task<IUserPermissions> GetOrAddPermissions(IPrincipal user, bool notificationPermission = false) => throw new NotSupportedException();

        public Task ClearPermissionsForUser(string userId)
        {
            Cleared.Add(userId);
            return Task.CompletedTask;
        }

        public Task ClearPermissions()
        {
            // The star marks a clear of every user's permissions.
            Cleared.Add("*");
            return Task.CompletedTask;
        }

        public Task ClearQueueTypePermissions(Guid queueTypeId, string queueName) => Task.CompletedTask;
    }
}
