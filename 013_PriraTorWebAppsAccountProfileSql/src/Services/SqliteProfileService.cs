/*
 * Stores and reads user profiles through an Entity Framework Core context, wrapping each loaded
 * entity in a SqliteProfile before returning it. Read methods load without change tracking and
 * include notifications and the manager profile, and some also include permission delegates. Write
 * methods fetch a tracked entity, change it and call SaveChangesAsync. When a manager is assigned
 * through sign-in or SetManager, the indexing permission cache is cleared for the affected manager
 * identities after the save. SettingsModel decides whether a manager claim from the identity
 * provider is copied into the profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.IndexingPermissions;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Account.Profile.Sqlite.Services
{
    public class SqliteProfileService : IProfileService
    {
        /// <summary>
        /// Every write method depends on this context's change tracking: the entity is fetched
        /// tracked, its properties are changed, and SaveChangesAsync writes only the differences.
        /// </summary>
        private readonly SqliteProfileContext _context;
        private readonly IIndexingPermissionCache _indexingPermissionCache;
        /// <summary>
        /// Only CreateOrUpdate reads these settings, to decide whether the manager claim is copied
        /// into the profile.
        /// </summary>
        private readonly SettingsModel _settings;

        public SqliteProfileService(SqliteProfileContext context, IIndexingPermissionCache indexingPermissionCache, SettingsModel settings)
        {
            _context = context;
            _indexingPermissionCache = indexingPermissionCache;
            _settings = settings;
        }

        /// <summary>
        /// Deleting an id that matches no profile returns quietly without saving.
        /// </summary>
        public async Task DeleteProfile(Guid profileId)
        {
            var profile = await _context.Profiles.FirstOrDefaultAsync(p => p.Id == profileId);
            if (profile is null)
                return;
            _context.Remove(profile);
            await _context.SaveChangesAsync();
        }

        public async Task<IProfile> GetSummary(string identityId)
        {
            // Returns null when no profile has this identity id; unlike the array overload,
            // permission delegates are not loaded.
            var profile = await _context.Profiles
                .AsNoTracking()
                .Include(p => p.Notifications)
                .Include(p => p.ManagerProfile)
                .FirstOrDefaultAsync(p => p.IdentityId == identityId);

            return profile == null ? null : new SqliteProfile(profile);
        }

        public async Task<IProfile> GetSummaryFromEmail(string email)
        {
            var profile = await _context.Profiles
                .AsNoTracking()
                .Include(p => p.Notifications)
                .Include(p => p.ManagerProfile)
                .FirstOrDefaultAsync(p => !string.IsNullOrEmpty(p.Email) && p.Email.ToLower() == email.ToLower());

            return profile == null ? null : new SqliteProfile(profile);
        }

        public async Task<IProfile[]> GetSummaryFromEmail(List<string> emails)
        {
            // The list is lowercased once in memory so it can be compared against the lowercased
            // stored emails; a null element throws here.
            var formattedEmails = emails.Select(e => e.ToLower()).ToList();

            // Rows are materialised with ToListAsync before wrapping, so SqliteProfile
            // construction runs in memory; one address can return several profiles if duplicates
            // are stored.
            var dto = (await _context.Profiles
                    .AsNoTracking()
                    .Include(p => p.Notifications)
                    .Include(p => p.ManagerProfile)
                    .Where(p => !string.IsNullOrEmpty(p.Email) && formattedEmails.Contains(p.Email.ToLower()))
                    .ToListAsync())
                .Select(dto => new SqliteProfile(dto)).ToArray();

            return dto;
        }

        /// <summary>
        /// Called with no ids, the Contains check matches nothing and an empty array is returned.
        /// </summary>
        public async Task<IProfile[]> GetSummary(params string[] identityId)
        {
            var dto = (await _context.Profiles
                    .AsNoTracking()
                    .Include(p => p.Notifications)
                    .Include(p => p.ManagerProfile)
                    .Include(p => p.PermissionDelegates)
                    .Where(p => identityId.Contains(p.IdentityId))
                    .ToListAsync())
                .Select(dto => new SqliteProfile(dto)).ToArray();

            return dto;
        }

        /// <summary>
        /// Upsert keyed on IdentityId: a missing profile is inserted, an existing one has its email
        /// and display name overwritten. A null displayName falls back to userId, so ("u1", "a@b",
        /// null) stores DisplayName "u1".
        /// </summary>
        public async Task<IProfile> CreateLocalUserProfile(string userId, string email, string displayName)
        {
            var profile = await _context.Profiles.FirstOrDefaultAsync(p => p.IdentityId == userId);

            if (profile is null)
            {
                profile = new PriraTor.WebApps.Account.Profile.Sqlite.Profile
                {
                    IdentityId = userId,
                    Email = email,
                    DisplayName = displayName ?? userId
                };

                _context.Profiles.Add(profile);
            }
            else
            {
                profile.IdentityId = userId;
                profile.Email = email;
                profile.DisplayName = displayName ?? userId;
            }

            await _context.SaveChangesAsync();

            return new SqliteProfile(profile);
        }

        /// <summary>
        /// Synchronises the stored profile with the claims of a signed-in principal, creating it on
        /// first sign-in.
        /// </summary>
        public async Task<IProfile> CreateOrUpdate(ClaimsPrincipal principal)
        {
            var id = principal.FindFirst(ClaimTypes.NameIdentifier)?.Value;
            // Without a NameIdentifier claim nothing is read or written and null is returned.
            if (id == null)
                return null; // not authenticated
            var profile = await _context.Profiles.FirstOrDefaultAsync(p => p.IdentityId == id);
            // These two locals carry the manager change from the branches below to the cache
            // clearing after the save.
            bool clearManager = false;
            string oldManager = null;

            if (profile is not null)
            {
                profile.IdentityId = principal.FindFirst(ClaimTypes.NameIdentifier).Value;
                // Missing claims overwrite stored values with null, so a provider that stops
                // sending email clears the stored email.
                profile.Email = principal.FindFirst(ClaimTypes.Email)?.Value;
                // Falls back to Identity.Name when there is no Name claim.
                profile.DisplayName = principal.FindFirst(ClaimTypes.Name)?.Value ?? 
                                      principal.Identity.Name;
                profile.GivenName = principal.FindFirst(ClaimTypes.GivenName)?.Value;
                profile.Surname = principal.FindFirst(ClaimTypes.Surname)?.Value;
                // The manager is only replaced when the setting is on and the claim is present; an
                // absent claim keeps the existing manager.
                if (_settings.AuthenticationSettings.InheritProviderManagers && 
                    principal.FindFirst("http://norvetra.prirator.com.au/account/claims/manager") != null)
                {
                    // Only an actual change counts: with stored "m1" and claim "m2", oldManager
                    // becomes "m1" and both identities are cleared from the cache later.
                    if (principal.FindFirst("http://norvetra.prirator.com.au/account/claims/manager")?.Value != profile.Manager)
                    {
                        oldManager = profile.Manager;
                        profile.Manager = principal.FindFirst("http://norvetra.prirator.com.au/account/claims/manager")?.Value;
                        clearManager = true;
                    }
                }
                // LastActive is set only on this update path; a newly created profile keeps its
                // default value.
                profile.LastActive = DateTimeOffset.Now;
            }
            else
            {
                profile = new PriraTor.WebApps.Account.Profile.Sqlite.Profile
                {
                    IdentityId = principal.FindFirst(ClaimTypes.NameIdentifier).Value,
                    Email = principal.FindFirst(ClaimTypes.Email)?.Value,
                    DisplayName = principal.FindFirst(ClaimTypes.Name)?.Value ?? principal.Identity.Name,
                    GivenName = principal.FindFirst(ClaimTypes.GivenName)?.Value,
                    Surname = principal.FindFirst(ClaimTypes.Surname)?.Value
                };
                if (_settings.AuthenticationSettings.InheritProviderManagers && 
                    principal.FindFirst("http://norvetra.prirator.com.au/account/claims/manager") != null)
                {
                    // A new profile has no previous manager, so oldManager stays null and only
                    // this manager is cleared.
                    profile.Manager = principal.FindFirst("http://norvetra.prirator.com.au/account/claims/manager")?.Value;
                    clearManager = true;
                }
                await _context.Profiles.AddAsync(profile);
            }

            await _context.SaveChangesAsync();

            // The cache is cleared only after SaveChangesAsync succeeds, so a failed save leaves
            // cached permissions untouched. Both the new manager and any replaced manager are
            // cleared.
            if (clearManager)
            {
                await _indexingPermissionCache.ClearPermissionsForUser(profile.Manager);
                if (oldManager != null)
                    await _indexingPermissionCache.ClearPermissionsForUser(oldManager);
            }
            // The wrapper is built over the tracked entity that was just saved.
            return new SqliteProfile(profile);
        }

        /// <summary>
        /// Loads every profile with its related data into memory in a single query, without paging.
        /// </summary>
        public async Task<IProfile[]> GetAllProfiles()
        {
            var dto = (await _context.Profiles
                    .Include(p => p.Notifications)
                    .Include(p => p.ManagerProfile)
                    .Include(p => p.PermissionDelegates)
                    .AsNoTracking()
                    .ToListAsync())
                .Select(dto => new SqliteProfile(dto)).ToArray();

            return dto;
        }

        public async Task<IProfile> SetManager(string identityId, string manager)
        {
            // Tracked load, so changing Manager below is persisted by SaveChangesAsync; an unknown
            // identity returns null without touching the cache.
            var dto = await _context.Profiles.Include(p => p.ManagerProfile).FirstOrDefaultAsync(p => p.IdentityId == identityId);
            if (dto is null)
                return null;
            var oldManager = dto.Manager;
            dto.Manager = manager;
            await _context.SaveChangesAsync();
            // Permissions are cleared for the new manager even when it equals the old one or is
            // null. A different previous manager's cached permissions are cleared too.
            await _indexingPermissionCache.ClearPermissionsForUser(manager);
            if (oldManager != null && oldManager != manager)
                await _indexingPermissionCache.ClearPermissionsForUser(oldManager);
            return new SqliteProfile(dto);
        }

        public async Task<IProfile> SetHomepage(string identityId, string homepage)
        {
            // Returns null for an unknown identity; homepage changes never affect the permission
            // cache.
            var dto = await _context.Profiles.Include(p => p.ManagerProfile).FirstOrDefaultAsync(p => p.IdentityId == identityId);
            if (dto is null)
                return null;
            dto.Homepage = homepage;
            await _context.SaveChangesAsync();
            return new SqliteProfile(dto);
        }

        public async Task<IProfile> SetDigestTime(string identityId, string digestTime)
        {
            var dto = await _context.Profiles.Include(p => p.ManagerProfile).FirstOrDefaultAsync(p => p.IdentityId == identityId);
            if (dto is null)
                return null;
            // The digest time string is stored exactly as given.
            dto.DigestTime = digestTime;
            await _context.SaveChangesAsync();
            return new SqliteProfile(dto);
        }

        /// <summary>
        /// Filters are combined with AND; Term alone matches if any of email, display name or
        /// identity id contains it. Empty filter fields are ignored, so an empty filter returns all
        /// profiles up to the limit.
        /// </summary>
        public async Task<IProfile[]> QueryUsers(IProfileSearch filter)
        {
            var query = _context.Profiles.AsNoTracking().AsQueryable();
            if (!string.IsNullOrEmpty(filter.Email))
            {
                // Each value is wrapped in % on both sides, so "smith" matches any email
                // containing it.
                query = query.Where(y => !string.IsNullOrEmpty(y.Email) && EF.Functions.Like(y.Email, $"%{filter.Email}%"));
            }
            if (!string.IsNullOrEmpty(filter.Name))
            {
                query = query.Where(y => !string.IsNullOrEmpty(y.DisplayName) && EF.Functions.Like(y.DisplayName, $"%{filter.Name}%"));
            }
            if (!string.IsNullOrEmpty(filter.Id))
            {
                query = query.Where(y => !string.IsNullOrEmpty(y.IdentityId) && EF.Functions.Like(y.IdentityId, $"%{filter.Id}%"));
            }
            if (!string.IsNullOrEmpty(filter.Term))
            {
                query = query.Where(y => (!string.IsNullOrEmpty(y.Email) && EF.Functions.Like(y.Email, $"%{filter.Term}%")) || 
                                         (!string.IsNullOrEmpty(y.DisplayName) && EF.Functions.Like(y.DisplayName, $"%{filter.Term}%")) ||
                                         (!string.IsNullOrEmpty(y.IdentityId) && EF.Functions.Like(y.IdentityId, $"%{filter.Term}%")));
            }

            // A limit of zero or less means no limit; no ordering is applied, so which rows Take
            // keeps follows the database's order.
            if (filter.Limit > 0)
            {
                query = query.Take(filter.Limit);
            }
            
            // The SqliteProfile constructor is in the final projection, so Entity Framework Core
            // runs it on the client after fetching rows; related collections are not included
            // here.
            var dto = await query
                .Select(dto => new SqliteProfile(dto))
                .ToArrayAsync();
            return dto;
        }
    }
}
