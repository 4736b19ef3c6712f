/*
 * Records sign-ins, sign-outs and failed sign-ins with the audit service over an EF Core context
 * on an in-memory SQLite connection, then checks the log rows it writes. The service gets a small
 * profile service that reads profiles from the same context. A log row therefore links to a
 * profile only if one with the principal's identity id was saved first. A last test checks that a
 * profile's manager is joined by identity id.
 */
using System.Security.Claims;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Account.UserAudit;
using PriraTor.WebApps.Administration.Storage;
using Dto = PriraTor.WebApps.Administration.Storage.Dto.Profiles;

namespace WebApps.Tests.UserAudit;

/// <summary>
/// Sign-ins are audited into the SQLite storage context, linked to the user's stored profile.
/// </summary>
public class UserLoginServiceTests : IDisposable
{
    /// <summary>
    /// The in-memory database exists only while this connection stays open. That is why it is
    /// opened in the constructor and disposed after the context.
    /// </summary>
    private readonly SqliteConnection _connection = new("Data Source=:memory:");
    private readonly StorageContext _context;

    public UserLoginServiceTests()
    {
        _connection.Open();
        _context = new SqliteStorageContext(new DbContextOptionsBuilder().UseSqlite(_connection).Options);
        _context.Database.EnsureCreated();
    }

    public void Dispose()
    {
        _context.Dispose();
        _connection.Dispose();
    }

    [Fact]
    public async Task A_sign_in_and_sign_out_are_recorded_against_the_stored_profile()
    {
        var stored = new Dto.Profile { IdentityId = "alice", DisplayName = "Alice", Email = "alice@x.test" };
        _context.Profiles.Add(stored);
        // Saving assigns the profile's Id, which both log rows must carry.
        await _context.SaveChangesAsync();
        var service = new UserLoginService(_context, new StoredProfiles(_context));
        // The only claim is the name identifier, so the logged username must come from it.
        var alice = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, "alice") }, "test"));

        await service.AddLoginRecord(alice, "10.0.0.5", "agent/1");
        await service.AddLogoutRecord(alice, "10.0.0.5", "agent/1");

        // Ordering by Action fixes the order: Login sorts before Logout because i comes before o.
        var logs = await _context.UserLoginLogs.OrderBy(l => l.Action).ToListAsync();
        Assert.Equal(new[] { "Login", "Logout" }, logs.Select(l => l.Action));
        Assert.All(logs, l =>
        {
            Assert.Equal(stored.Id, l.ProfileId);
            Assert.Equal("alice", l.Username);
            Assert.Equal("Success", l.Status);
        });
    }

    [Fact]
    public async Task A_failed_sign_in_is_recorded_without_a_profile()
    {
        var service = new UserLoginService(_context, new StoredProfiles(_context));

        // A failed sign-in passes only a username, so there is no principal to look up and no
        // profile to link.
        await service.AddLoginFailedRecord("mallory", "10.0.0.9", "agent/2");

        var log = await _context.UserLoginLogs.SingleAsync();
        Assert.Null(log.ProfileId);
        Assert.Equal("Failed", log.Status);
        Assert.Equal("mallory", log.Username);
    }

    [Fact]
    public async Task A_manager_is_linked_through_the_identity_id()
    {
        _context.Profiles.Add(new Dto.Profile { IdentityId = "boss", DisplayName = "Boss" });
        _context.Profiles.Add(new Dto.Profile { IdentityId = "worker", DisplayName = "Worker", Manager = "boss" });
        await _context.SaveChangesAsync();
        // Clearing the tracker makes the query below load the manager from the database. Otherwise
        // it could be fixed up from entities already tracked.
        _context.ChangeTracker.Clear();

        var worker = await _context.Profiles.Include(p => p.ManagerProfile).SingleAsync(p => p.IdentityId == "worker");

        Assert.Equal("Boss", worker.ManagerProfile.DisplayName);
    }

    /// <summary>
    /// Reads profiles from the same storage context (the SQLite profile service lives in 013).
    /// </summary>
    private class StoredProfiles(StorageContext context) : IProfileService
    {
        /// <summary>
        /// Only this lookup is implemented. Every other member throws, so any other call from the
        /// audit service fails the test. A call with one string binds to this overload, not the
        /// params one. AsNoTracking leaves the change tracker untouched, and a missing profile
        /// gives null.
        /// </summary>
        public async Task<IProfile> GetSummary(string identityId)
        {
            var dto = await context.Profiles.AsNoTracking().FirstOrDefaultAsync(p => p.IdentityId == identityId);
            return dto == null ? null : new Found(dto);
        }

        public Task<IProfile> GetSummaryFromEmail(string email) => throw new NotSupportedException();
        public Task<IProfile[]> GetSummaryFromEmail(List<string> emails) => throw new NotSupportedException();
        public Task<IProfile[]> GetSummary(params string[] identityId) => throw new NotSupportedException();
        public Task<IProfile> CreateOrUpdate(ClaimsPrincipal principal) => throw new NotSupportedException();
        public Task<IProfile> CreateLocalUserProfile(string userId, string email, string displayName) => throw new NotSupportedException();
        public Task<IProfile> SetManager(string identityId, string manager) => throw new NotSupportedException();
        public Task<IProfile> SetHomepage(string identityId, string homepage) => throw new NotSupportedException();
        public Task<IProfile> SetDigestTime(string identityId, string digestTime) => throw new NotSupportedException();
        public Task<IProfile> SetIntrayDayTime(string identityId, string intrayTime, string intrayDays) => throw new NotSupportedException();
        public Task<IProfile[]> GetAllProfiles() => throw new NotSupportedException();
        public Task DeleteProfile(Guid profileId) => throw new NotSupportedException();
        public Task<IProfile[]> QueryUsers(IProfileSearch filter) => throw new NotSupportedException();

        /// <summary>
        /// Exposes a stored row as a profile. Each access to Notifications or UserDefinedValues
        /// returns a new empty list, and ManagerProfile and the delegate count are always null.
        /// </summary>
        private class Found(Dto.Profile dto) : IProfile
        {
            public Guid Id => dto.Id;
            public string IdentityId => dto.IdentityId;
            public string Name => dto.DisplayName;
            public string Email => dto.Email;
            public string Manager => dto.Manager;
            public string Homepage => dto.Homepage;
            public string DigestTime => dto.DigestTime;
            public string IntrayTime => dto.IntrayTime;
            public string IntrayDays => dto.IntrayDays;
            public DateTimeOffset LastActive => dto.LastActive;
            public List<PriraTor.WebApps.Account.Notifications.IProfileNotification> Notifications => new();
            public List<PriraTor.WebApps.Account.UserDefined.IProfileUserDefinedValue> UserDefinedValues => new();
            public IProfile ManagerProfile => null;
            public int? PermissionDelegatesCount => null;
        }
    }
}
