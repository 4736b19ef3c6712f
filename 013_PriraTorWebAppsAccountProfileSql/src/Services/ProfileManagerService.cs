/*
 * Answers who reports to a user and who has delegated to them. It reads profiles and delegate
 * permissions from the storage context and wraps each row in a SqliteProfile. The recursive
 * summary loads every profile that has a manager once, then walks the manager links depth-first
 * over that in-memory list, passing the list down to each nested call. Results of an outermost
 * recursive call go into a static MemoryCache keyed by identity id, and PurgeManagedUserCache
 * removes an entry. Each query has a synchronous twin that blocks on the Result of the async EF
 * Core call.
 */
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Storage;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
// ReSharper disable SimplifyLinqExpressionUseAll

namespace PriraTor.WebApps.Account.Profile.Sqlite.Services;

public class ProfileManagerService : IProfileManagerService
{
    private readonly StorageContext _context;
    private readonly SettingsModel _settingsModel;

    /// <summary>
    /// Only exposes the configured setting; nothing in this class branches on it.
    /// </summary>
    public bool IsRecursivePermissionMode => _settingsModel.AuthenticationSettings.IsRecursivePermissionMode;

    public ProfileManagerService(StorageContext context, SettingsModel settingsModel)
    {
        _context = context;
        _settingsModel = settingsModel;
    }

    /// <summary>
    /// Static, so entries are shared by every instance and outlive any one service and its context;
    /// no expiration is given when entries are set.
    /// </summary>
    private static readonly MemoryCache _managedUserCache = new(new MemoryCacheOptions());

    /// <summary>
    /// Returns direct and indirect reports. Example: A manages B and B manages C; the call for A at
    /// level 0 becomes level 1 and finds B, the nested call for B finds C, so A yields [B, C].
    /// </summary>
    public IProfile[] GetRecursiveManagedSummary(string identityId, int level = 0,
        List<IProfile>? cachedUsers = null)
    {
        if (string.IsNullOrEmpty(identityId)) return [];

        // Stop an infinite recursion.
        if (level > 10) return [];

        // Cache check on first recursion.
        if (level == 0 && _managedUserCache.TryGetValue(identityId, out IProfile[]? summary)) return summary!;

        // Advance recursion level.
        level++;

        // Cache the user base for recursive lookups.
        var profiles = cachedUsers ?? _context.Profiles
            .AsNoTracking()
            .Include(p => p.ManagerProfile)
            .Where(p => p.Manager != null)
            .ToListAsync().Result.Select(dto => new SqliteProfile(dto)).Cast<IProfile>().ToList();

        // Direct reports of this id, found in the shared list rather than by a new database query.
        var managed = profiles.Where(y => y.Manager == identityId).ToList();

        // Iterates a copy because managed grows inside the loop, and adding to a list while
        // enumerating it throws.
        foreach (var employee in new List<IProfile>(managed))
        {
            var subordinates = GetRecursiveManagedSummary(employee.IdentityId, level, profiles);
            managed.AddRange(subordinates);
        }

        // Keeps the first profile per IdentityId, so someone reached along two paths, or reached
        // again through a manager cycle before the depth limit stops it, appears once.
        var output = managed.GroupBy(y => y.IdentityId).Select(y => y.FirstOrDefault()).ToArray();

        // Level 1 is reached only by a call that started at level 0, so only the outermost result
        // is cached and nested results are not.
        if (level == 1)
        {
            _managedUserCache.Set(identityId, output);

            cachedUsers?.Clear();
            cachedUsers = null;
        }

        return output!;
    }


    /// <summary>
    /// Awaits the same steps as the synchronous version, and both read and write the same cache
    /// entries.
    /// </summary>
    public async Task<IProfile[]> GetRecursiveManagedSummaryAsync(string identityId, int level = 0,
        List<IProfile>? cachedUsers = null)
    {
        if (string.IsNullOrEmpty(identityId)) return Array.Empty<IProfile>();

        // Stop an infinite recursion.
        if (level > 10) return Array.Empty<IProfile>();

        // Cache check on first recursion.
        if (level == 0 && _managedUserCache.TryGetValue(identityId, out IProfile[]? summary)) return summary!;

        // Advance recursion level.
        level++;

        // Cache the user base for recursive lookups.
        var profiles = cachedUsers ?? (await _context.Profiles
                .AsNoTracking()
                .Include(p => p.ManagerProfile)
                .Where(p => p.Manager != null)
                .ToListAsync()).Select(dto => new SqliteProfile(dto))
            .Cast<IProfile>().ToList();

        var managed = profiles.Where(y => y.Manager == identityId).ToList();

        foreach (var employee in new List<IProfile>(managed))
        {
            var subordinates = await GetRecursiveManagedSummaryAsync(employee.IdentityId, level, profiles);
            managed.AddRange(subordinates);
        }

        var output = managed.GroupBy(y => y.IdentityId).Select(y => y.FirstOrDefault()).ToArray();

        if (level == 1)
        {
            _managedUserCache.Set(identityId, output);

            cachedUsers?.Clear();
            cachedUsers = null;
        }

        return output!;
    }

    /// <summary>
    /// Only direct reports, queried straight from the database without the recursive cache.
    /// </summary>
    public IProfile[] GetManagedSummary(string identityId)
    {
        if (string.IsNullOrEmpty(identityId)) return [];

        var summary = _context.Profiles
            .Include(p => p.ManagerProfile)
            .Where(p => p.Manager == identityId)
            .Where(p => p.Manager != null)
            .ToListAsync().Result.Select(dto => new SqliteProfile(dto)).ToArray();

        return summary;
    }

    public async Task<IProfile[]> GetManagedSummaryAsync(string identityId)
    {
        if (string.IsNullOrEmpty(identityId)) return Array.Empty<SqliteProfile>();

        var summary = (await _context.Profiles.Include(p => p.ManagerProfile)
            .AsNoTracking()
            .Where(p => p.Manager == identityId)
            .Where(p => p.Manager != null)
            .ToListAsync()).Select(dto => new SqliteProfile(dto)).ToArray();

        return summary;
    }

    /// <summary>
    /// Resolves the user's profile row, then returns the Profile of each delegate permission whose
    /// DelegateProfileId is that row's Id; an unknown id or no such permission gives an empty
    /// array.
    /// </summary>
    public IProfile[] GetDelegatedSummary(string identityId)
    {
        if (string.IsNullOrEmpty(identityId)) return Array.Empty<SqliteProfile>();

        var profile = _context.Profiles.AsNoTracking().Where(p => p.IdentityId == identityId).FirstOrDefaultAsync()
            .Result;
        if (profile == null) return [];

        var delegates = _context.DelegatePermissions.AsNoTracking()
            .Include(p => p.Profile)
            .Where(p => p.DelegateProfileId == profile.Id)
            .Select(p => p.Profile)
            .ToListAsync().Result;

        if (!delegates.Any()) return Array.Empty<SqliteProfile>();

        var output = delegates.Select(dto => new SqliteProfile(dto)).ToArray();

        return output;
    }

    public async Task<IProfile[]> GetDelegatedSummaryAsync(string identityId)
    {
        if (string.IsNullOrEmpty(identityId)) return Array.Empty<SqliteProfile>();

        var profile = await _context.Profiles.AsNoTracking().Where(p => p.IdentityId == identityId)
            .FirstOrDefaultAsync();
        if (profile == null) return [];

        var delegated = await _context.DelegatePermissions.AsNoTracking().Include(p => p.Profile)
            .Where(p => p.DelegateProfileId == profile.Id)
            .Select(p => p.Profile).ToListAsync();

        if (!delegated.Any()) return Array.Empty<SqliteProfile>();

        var output = delegated.Select(dto => new SqliteProfile(dto)).ToArray();

        return output;
    }

    /// <summary>
    /// Used to invalidate or expire the recursive subordinate cache.
    /// </summary>
    /// <param name="identityId"></param>
    public void PurgeManagedUserCache(string identityId)
    {
        // Removes only the entry for this id; cached summaries of that user's managers keep their
        // stored arrays.
        if (_managedUserCache.TryGetValue(identityId, out var _))
            _managedUserCache.Remove(identityId);
    }
}
