/*
 * Reads and writes user profile rows through an Entity Framework StorageContext, and wraps each
 * loaded row in a SqliteProfile before returning it. Lookups by identity id, email or search
 * filter load profiles untracked, each with its own choice of related data. The setters load a
 * tracked row, change fields and save. CreateOrUpdate builds or refreshes a profile from a
 * ClaimsPrincipal's claims, then passes the principal to the user-defined value service. When a
 * manager assignment changes, cache entries keyed by the manager ids involved are cleared, and
 * only after the change is saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.UserDefined;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Administration.Storage.Dto.Profiles;
using PriraTor.WebApps.IndexingPermissions;

namespace PriraTor.WebApps.Account.Profile.Sqlite.Services
{
    public class ProfileService : IProfileService
    {
        /// <summary>
        /// Database context used by every method; the setters rely on its change tracking, so rows
        /// they edit must not be loaded with AsNoTracking.
        /// </summary>
        private readonly StorageContext _context;
        /// <summary>
        /// Cache whose per-user entries are cleared when CreateOrUpdate or SetManager changes a
        /// profile's manager.
        /// </summary>
        private readonly IIndexingPermissionCache _indexingPermissionCache;
        /// <summary>
        /// Receives the principal in CreateOrUpdate after the profile row has been saved.
        /// </summary>
        private readonly IProfileUserDefinedService _profileUserDefinedService;
        /// <summary>
        /// Read only for AuthenticationSettings.InheritProviderManagers, which decides whether a
        /// manager claim is copied onto the profile.
        /// </summary>
        private readonly SettingsModel _settings;

        public ProfileService(
            StorageContext context, 
            IIndexingPermissionCache indexingPermissionCache, 
            SettingsModel settings, 
            IProfileUserDefinedService profileUserDefinedService)
        {
            _context = context;
            _indexingPermissionCache = indexingPermissionCache;
            _settings = settings;
            _profileUserDefinedService = profileUserDefinedService;
        }

        /// <summary>
        /// Precondition: a profile with this id exists. If none matches, FirstOrDefaultAsync yields
        /// null and Remove receives that null, which EF Core rejects with an exception.
        /// </summary>
        public async Task DeleteProfile(Guid profileId)
        {
            var dto = await _context.Profiles
                .FirstOrDefaultAsync(p => p.Id == profileId);
            _context.Profiles.Remove(dto);
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Returns null when no profile has this identity id. Otherwise it returns the profile with
        /// its notifications and user-defined values, plus the manager's profile with the manager's
        /// own user-defined values.
        /// </summary>
        public async Task<IProfile> GetSummary(string identityId)
        {
            var profile = await  _context.Profiles.AsNoTracking()
                .Include(p => p.Notifications)
                .Include(p => p.UserDefinedValues)
                .Include(p => p.ManagerProfile)
                .ThenInclude(m => m.UserDefinedValues)
                .FirstOrDefaultAsync(p => p.IdentityId == identityId);
            return profile == null ? null : new SqliteProfile(profile);
        }

        public async Task<IProfile> GetSummaryFromEmail(string email)
        {
            // Null or empty input returns null without a query, so a null argument never reaches
            // the ToLower call in the filter.
            if (string.IsNullOrEmpty(email))
            {
                return null;
            }
            var profile = await _context.Profiles.AsNoTracking()
                .Include(p => p.Notifications)
                .Include(p => p.UserDefinedValues)
                .Include(p => p.ManagerProfile)
                .ThenInclude(m => m.UserDefinedValues)
                .FirstOrDefaultAsync(p => !string.IsNullOrEmpty(p.Email) && p.Email.ToLower() == email.ToLower());
            return profile == null ? null : new SqliteProfile(profile);
        }

        /// <summary>
        /// Batch form of the email lookup; each element of emails must be non-null because it is
        /// lowered before the query. Emails with no profile are simply absent, so the result can be
        /// shorter than the input.
        /// </summary>
        public async Task<IProfile[]> GetSummaryFromEmail(List<string> emails)
        {
            var formattedEmails = emails.Select(e => e.ToLower()).ToList();
            return (await _context.Profiles
                .Include(p => p.Notifications)
                .Include(p => p.UserDefinedValues)
                .Include(p => p.ManagerProfile)
                .ThenInclude(m => m.UserDefinedValues)
                .AsNoTracking()
                .Where(p => !string.IsNullOrEmpty(p.Email) && formattedEmails.Contains(p.Email.ToLower()))
                .ToListAsync())
                .Select(dto => new SqliteProfile(dto))
                .ToArray();
        }

        /// <summary>
        /// Unlike the single-id overload, this loads permission delegates but not the manager's
        /// user-defined values. Ids with no profile are left out, and a call with no ids yields an
        /// empty array.
        /// </summary>
        public async Task<IProfile[]> GetSummary(params string[] identityId)
        {
            return (await _context.Profiles
                .Include(p => p.Notifications)
                .Include(p => p.ManagerProfile)
                .Include(p => p.PermissionDelegates)
                .Include(p => p.UserDefinedValues)
                .AsNoTracking()
                .Where(p => identityId.Contains(p.IdentityId))
                .ToListAsync())
                .Select(dto => new SqliteProfile(dto))
                .ToArray();
        }

        public async Task<IProfile> CreateLocalUserProfile(string userId, string email, string displayName)
        {
            // Upsert keyed by identity id; the query is tracked, so the edits in the else branch
            // are written by the same SaveChangesAsync.
            var profile = await _context.Profiles.FirstOrDefaultAsync(p => p.IdentityId == userId);

            if (profile == null)
            {
                profile = new Administration.Storage.Dto.Profiles.Profile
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

        public async Task<IProfile> CreateOrUpdate(ClaimsPrincipal principal)
        {
            // Without a NameIdentifier claim there is no key to match on, so nothing is read or
            // written and null is returned.
            var nameId = principal.FindFirst(ClaimTypes.NameIdentifier)?.Value;
            if (nameId == null) return null;

            var profile = await _context.Profiles.FirstOrDefaultAsync(p => p.IdentityId == nameId);

            var clearManager = false;
            string oldManager = null;
            if (profile != null)
            {
                // Each claim overwrites the stored value, so a claim missing from this principal
                // sets Email, GivenName or Surname to null. DisplayName falls back to the
                // identity's name.
                profile.Email = principal.FindFirst(ClaimTypes.Email)?.Value;
                profile.DisplayName = principal.FindFirst(ClaimTypes.Name)?.Value ?? principal.Identity.Name;
                profile.GivenName = principal.FindFirst(ClaimTypes.GivenName)?.Value;
                profile.Surname = principal.FindFirst(ClaimTypes.Surname)?.Value;
                // The manager is changed only when the setting is on and a manager claim exists; a
                // missing claim keeps the stored manager. For example, stored "alice" and claim
                // "bob" give oldManager "alice" and Manager "bob", and both are cleared from the
                // cache later.
                if (_settings.AuthenticationSettings.InheritProviderManagers &&
                    principal.FindFirst(ClaimTypesExtensions.Manager) != null)
                {
                    if (principal.FindFirst(ClaimTypesExtensions.Manager)?.Value != profile.Manager)
                    {
                        oldManager = profile.Manager;
                        profile.Manager = principal.FindFirst(ClaimTypesExtensions.Manager)?.Value;
                        clearManager = true;
                    }
                }

                // LastActive is stamped only here, for existing profiles; this method does not set
                // it on a newly created profile.
                profile.LastActive = DateTimeOffset.Now;
            }
            else
            {
                profile = new Administration.Storage.Dto.Profiles.Profile
                {
                    IdentityId = principal.FindFirst(ClaimTypes.NameIdentifier).Value,
                    Email = principal.FindFirst(ClaimTypes.Email)?.Value,
                    DisplayName = principal.FindFirst(ClaimTypes.Name)?.Value ?? principal.Identity.Name,
                    GivenName = principal.FindFirst(ClaimTypes.GivenName)?.Value,
                    Surname = principal.FindFirst(ClaimTypes.Surname)?.Value
                };
                // For a new profile, any manager claim counts as a change, so that manager's cache
                // entry is cleared and there is no old manager to clear.
                if (_settings.AuthenticationSettings.InheritProviderManagers &&
                    principal.FindFirst(ClaimTypesExtensions.Manager) != null)
                {
                    profile.Manager = principal.FindFirst(ClaimTypesExtensions.Manager)?.Value;
                    clearManager = true;
                }
                await _context.Profiles.AddAsync(profile);
            }

            await _context.SaveChangesAsync();
            // Called after SaveChangesAsync, so the profile row for this principal is already
            // stored when the user-defined values are synced.
            await _profileUserDefinedService.SyncFromPrincipal(principal);
            
            // Manager of someone may of changed
            if (clearManager)
            {
                // Runs only after the save, so a cache rebuild sees the stored manager. The keys
                // are the manager value now on the profile and any manager it replaced, not the
                // user whose profile changed.
                await _indexingPermissionCache.ClearPermissionsForUser(profile.Manager);
                // oldManager stays null for new profiles and for profiles that had no manager
                // before, so in those cases only one entry is cleared.
                if (oldManager != null)
                    await _indexingPermissionCache.ClearPermissionsForUser(oldManager);
            }
            
            return new SqliteProfile(profile);
        }

        /// <summary>
        /// Loads every profile with its related data into memory before wrapping, with no paging.
        /// </summary>
        public async Task<IProfile[]> GetAllProfiles()
        {
            return (await _context.Profiles.AsNoTracking()
                    .Include(p => p.Notifications)
                    .Include(p => p.ManagerProfile)
                    .Include(p => p.PermissionDelegates)
                    .Include(p => p.UserDefinedValues)
                    .ToListAsync())
                .Select(dto => new SqliteProfile(dto))
                .ToArray();
        }

        public async Task<IProfile> SetManager(string identityId, string manager)
        {
            // Returns null when no profile has identityId; nothing is saved and no cache entry is
            // cleared.
            var dto = await _context.Profiles.Include(p => p.ManagerProfile).FirstOrDefaultAsync(p => p.IdentityId == identityId);

            if (dto == null)
            {
                return null;
            }

            // Also changes the user named as manager; the cache entries cleared below are the new
            // manager's and a different previous manager's.
            var oldManager = dto.Manager;
            dto.Manager = manager;
            await _context.SaveChangesAsync();
            // Clear their indexing permissions cause they have a new manager
            await _indexingPermissionCache.ClearPermissionsForUser(manager);
            // Old "alice" and new "alice" clear "alice" once; old null and new "bob" clear only
            // "bob".
            if (oldManager != null && oldManager != manager)
                await _indexingPermissionCache.ClearPermissionsForUser(oldManager);
            
            return new SqliteProfile(dto);
        }

        public async Task<IProfile> SetHomepage(string identityId, string homepage)
        {
            // ManagerProfile is included so the returned SqliteProfile has the manager's profile
            // loaded; only Homepage changes.
            var dto = await _context.Profiles.Include(p => p.ManagerProfile).FirstOrDefaultAsync(p => p.IdentityId == identityId);

            if (dto == null)
            {
                return null;
            }

            dto.Homepage = homepage;
            await _context.SaveChangesAsync();
            return new SqliteProfile(dto);
        }

        public async Task<IProfile> SetDigestTime(string identityId, string digestTime)
        {
            // Same pattern as SetHomepage: a tracked load, one field set, then a save. The digest
            // time string is stored as given, with no parsing.
            var dto = await _context.Profiles.Include(p => p.ManagerProfile).FirstOrDefaultAsync(p => p.IdentityId == identityId);

            if (dto == null)
            {
                return null;
            }

            dto.DigestTime = digestTime;
            await _context.SaveChangesAsync();
            return new SqliteProfile(dto);
        }

        public async Task<IProfile> SetIntrayDayTime(string identityId, string intrayTime, string intrayDays)
        {
            // Unlike SetHomepage and SetDigestTime, this query does not include ManagerProfile.
            // Both intray strings are stored as given in one save.
            var dto = await _context.Profiles.FirstOrDefaultAsync(p => p.IdentityId == identityId);

            if (dto == null)
            {
                return null;
            }

            dto.IntrayDays = intrayDays;
            dto.IntrayTime = intrayTime;

            await _context.SaveChangesAsync();
            return new SqliteProfile(dto);
        }

        public async Task<IProfile[]> QueryUsers(IProfileSearch filter)
        {
            // The filters are combined with AND, and a null or empty field adds no condition, so
            // an empty filter returns all profiles up to Limit.
            var profiles = _context.Profiles.Include(dto => dto.ManagerProfile).AsNoTracking().AsQueryable();

            if (!string.IsNullOrEmpty(filter.Email))
            {
                // Substring match through LIKE with % on both sides; a % or _ inside the filter
                // text acts as a LIKE wildcard, not as a literal character.
                profiles = profiles.Where(y => !string.IsNullOrEmpty(y.Email) && EF.Functions.Like(y.Email, $"%{filter.Email}%"));
            }

            if (!string.IsNullOrEmpty(filter.Name))
            {
                profiles = profiles.Where(y => !string.IsNullOrEmpty(y.DisplayName) && EF.Functions.Like(y.DisplayName, $"%{filter.Name}%"));
            }

            if (!string.IsNullOrEmpty(filter.Id))
            {
                profiles = profiles.Where(y => !string.IsNullOrEmpty(y.IdentityId) && EF.Functions.Like(y.IdentityId, $"%{filter.Id}%"));
            }

            if (!string.IsNullOrEmpty(filter.Term))
            {
                // Term matches when email, display name or identity id contains it. && binds
                // tighter than ||, so each emptiness check pairs with its own LIKE.
                profiles = profiles.Where(y => !string.IsNullOrEmpty(y.Email) && EF.Functions.Like(y.Email, $"%{filter.Term}%") ||
                                               !string.IsNullOrEmpty(y.DisplayName) && EF.Functions.Like(y.DisplayName, $"%{filter.Term}%") ||
                                               !string.IsNullOrEmpty(y.IdentityId) && EF.Functions.Like(y.IdentityId, $"%{filter.Term}%"));
            }

            // A Limit of zero or less means no cap. No ordering is applied before Take, so which
            // rows fill the limit is left to the database.
            if (filter.Limit > 0)
            {
                profiles = profiles.Take(filter.Limit);
            }
            
            return await profiles.Select(dto => new SqliteProfile(dto)).ToArrayAsync();
        }
    }

}
