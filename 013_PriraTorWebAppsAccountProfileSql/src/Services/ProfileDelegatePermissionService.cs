/*
 * Stores and reads delegate links between an owner profile and the profiles it delegates to,
 * through the EF Core storage context. Adding writes a link only when the owner has none for that
 * delegate, then clears the indexing-permission cache for the delegate's identity so the change
 * takes effect. Removing deletes a link only when it belongs to the given owner, and returns the
 * removed delegate's identity id so the caller can act on it. Both read methods use no-tracking
 * queries and return either wrapped profiles or pairs of ids.
 */
using PriraTor.WebApps.Administration.Storage;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.IndexingPermissions;
using PriraTor.WebApps.Account.DelegatePermissions;
using PriraTor.WebApps.Account.Profile;
using System;
using PriraTor.WebApps.Account.Profile.Sqlite;
using PriraTor.WebApps.Administration.Storage.Dto.Profiles;
using PriraTor.WebApps.Account;

namespace PriraTor.WebApps.Account.Profile.Sqlite.Services
{
    public class ProfileDelegatePermissionService : IProfileDelegatePermissionService
    {
        private readonly StorageContext _context;
        private readonly IIndexingPermissionCache _indexingPermissionCache;

        public ProfileDelegatePermissionService(StorageContext context, IIndexingPermissionCache indexingPermissionCache)
        {
            _context = context;
            _indexingPermissionCache = indexingPermissionCache;
        }

        public async Task AddDelegatePermission(IProfile user, IProfile permissionToAdd)
        {
            var profile = await _context.Profiles.AsNoTracking()
                                                 .Include(p => p.Notifications)
                                                 .Include(p => p.PermissionDelegates) // Include navigation
                                                 .Where(p => p.Id == user.Id)
                                                 .FirstOrDefaultAsync();

            // If the owner already delegates to this profile, nothing is written and the cache is
            // left alone, so repeated calls add only one link.
            if (profile.PermissionDelegates.Any(pd => pd.DelegateProfileId == permissionToAdd.Id))
            {
                return;
            }

            await _context.AddAsync(new ProfilePermissionDelegate { ProfileId = user.Id, DelegateProfileId = permissionToAdd.Id});
            await _context.SaveChangesAsync();

            // This runs after SaveChangesAsync, so the delegate's permissions are looked up again
            // from stored data on the next cache miss.
            await _indexingPermissionCache.ClearPermissionsForUser(permissionToAdd.IdentityId);
        }

        public async Task<string> RemoveDeletePermission(IProfile user, Guid permissionId)
        {
            var profile = await _context.Profiles.AsNoTracking()
                                                 .Include(p => p.PermissionDelegates) // Include navigation
                                                 .Where(p => p.Id == user.Id)
                                                 .FirstOrDefaultAsync();

            // Only links in this owner's own delegate list can be removed; an id from another
            // profile's link gives null and nothing is deleted.
            if (!profile.PermissionDelegates.Any(pd => pd.Id == permissionId)) return null;

            var permission = profile.PermissionDelegates.FirstOrDefault(pd => pd.Id == permissionId);
            if(permission == null) return null; // Shouldn't happen because of above if statement, but just for sanity sake

            // The delegate profile is read before deleting so its IdentityId can be returned; if
            // that profile isn't found, the link is still deleted and null is returned.
            var userRemoved = await _context.Profiles.AsNoTracking()
                                                     .Where(p => p.Id == permission.DelegateProfileId)
                                                     .FirstOrDefaultAsync();

            // The link came from a no-tracking query, so Remove attaches it and marks it deleted,
            // and SaveChangesAsync then deletes it by its key.
            _context.DelegatePermissions.Remove(permission);
            await _context.SaveChangesAsync();

            return userRemoved?.IdentityId;
        }

        public async Task<IProfile[]> GetDelegatePermissionProfiles(IProfile profile)
        {
            // First the delegate profile ids are collected, then the second query loads those
            // profiles with Contains; an owner with no links gives an empty array.
            var delegates = await _context.DelegatePermissions.AsNoTracking().Include(p => p.Profile)
                                        .Where(p => p.ProfileId == profile.Id)
                                        .Select(p => p.DelegateProfileId)
                                        .ToListAsync();

            var profiles = (await _context.Profiles.AsNoTracking()
                                   .Where(p => delegates.Contains(p.Id))
                                   .ToListAsync()).Select(dto => new SqliteProfile(dto))
                                   .ToArray();

            return profiles;
        }

        public async Task<List<KeyValuePair<Guid, Guid>>> GetDelegatePermissions(IProfile profile)
        {
            // Each pair's Key is the link row's Id, the value RemoveDeletePermission expects, and
            // its Value is the delegate profile's Id.
            return await _context.DelegatePermissions
                .AsNoTracking()
                .Include(p => p.Profile)
                .Where(p => p.ProfileId == profile.Id)
                .Select(pd => new KeyValuePair<Guid, Guid>(pd.Id, pd.DelegateProfileId))
                .ToListAsync();
        }
    }
}
