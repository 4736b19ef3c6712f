/*
 * Grants and revokes delegate permissions, each stored as one ProfilePermissionDelegate row from a
 * profile to the profile it delegates to. Add and remove first save the row change, then clear the
 * indexing permission cache for the delegate's IdentityId. The delegate is the profile whose
 * effective permissions change. The two read methods return either the delegate profiles or (row
 * Id, delegate profile Id) pairs. The pair's row Id is the value RemoveDeletePermission expects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.DelegatePermissions;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Account.Profile.Sqlite.Services
{
    public class SqliteProfileDelegatePermissionService : IProfileDelegatePermissionService
    {
        private readonly SqliteProfileContext _context;
        private readonly IndexingPermissions.IIndexingPermissionCache _indexingPermissionCache;

        public SqliteProfileDelegatePermissionService(SqliteProfileContext context, IndexingPermissions.IIndexingPermissionCache indexingPermissionCache)
        {
            _context = context;
            _indexingPermissionCache = indexingPermissionCache;
        }

        public async Task AddDelegatePermission(IProfile user, IProfile permissionToAdd)
        {
            var exisitingUser = await _context.Profiles
                .AsNoTracking()
                .Include(p => p.Notifications)
                .Include(p => p.PermissionDelegates)
                .Where(p => p.Id == user.Id)
                .FirstOrDefaultAsync();
            // Grants are idempotent: if this delegate already has a row, nothing is written and
            // the cache is left alone.
            var existingPermission = exisitingUser.PermissionDelegates.Any(pd => pd.DelegateProfileId == permissionToAdd.Id);
            if (existingPermission)
            {
                return;
            }

            await _context.AddAsync(new ProfilePermissionDelegate
            {
                ProfileId = user.Id,
                DelegateProfileId = permissionToAdd.Id
            });

            await _context.SaveChangesAsync();
            // The cache is cleared only after the save succeeds. It is keyed by the delegate's
            // IdentityId, not the granting user's.
            await _indexingPermissionCache.ClearPermissionsForUser(permissionToAdd.IdentityId);
        }

        /// <summary>
        /// Takes the delegation row Id, as returned in GetDelegatePermissions keys. It searches
        /// only the user's own rows, so a row Id that belongs to another profile is ignored.
        /// </summary>
        public async Task RemoveDeletePermission(IProfile user, Guid permissionId)
        {
            var existingUser = await _context.Profiles
                .AsNoTracking()
                .Include(p => p.PermissionDelegates)
                .Where(p => p.Id == user.Id)
                .FirstOrDefaultAsync();
            var existingPermission = existingUser.PermissionDelegates.Any(pd => pd.Id == permissionId);
            if (!existingPermission)
            {
                return;
            }

            var permission = existingUser.PermissionDelegates.FirstOrDefault(pd => pd.Id == permissionId);
            if (permission == null)
            {
                return;
            }
            // The row was loaded untracked; Remove attaches it and marks it deleted, so
            // SaveChangesAsync issues the delete.
            _context.DelegatePermissions.Remove(permission);
            await _context.SaveChangesAsync();
            // The delegate profile is reloaded to get its IdentityId for the cache. If that
            // profile no longer exists, no cache entry is cleared.
            var delegateProfile = await _context.Profiles
                .AsNoTracking()
                .FirstOrDefaultAsync(p => p.Id == permission.DelegateProfileId);
            if (delegateProfile != null)
            {
                await _indexingPermissionCache.ClearPermissionsForUser(new SqliteProfile(delegateProfile).IdentityId);
            }
        }

        public async Task<IProfile[]> GetDelegatePermissionProfiles(IProfile profile)
        {
            var delegateIDs = await _context.DelegatePermissions
                .AsNoTracking()
                .Include(p => p.Profile)
                .Where(p => p.ProfileId == profile.Id)
                .Select(p => p.DelegateProfileId)
                .ToListAsync();

            // The second query filters on the collected ids with Contains. A delegate id with no
            // matching Profiles row is dropped, so the array can be shorter than the id list.
            IProfile[] profiles = (await _context.Profiles
                    .AsNoTracking()
                    .Where(p => delegateIDs.Contains(p.Id))
                    .ToListAsync())
                .Select(dto => new SqliteProfile(dto))
                .ToArray();

            return profiles;
        }

        public async Task<List<KeyValuePair<Guid, Guid>>> GetDelegatePermissions(IProfile profile)
        {
            // Each pair is (delegation row Id, delegate profile Id).
            var permissions = await _context.DelegatePermissions
                .AsNoTracking()
                .Include(p => p.Profile)
                .Where(p => p.ProfileId == profile.Id)
                .Select(pd => new KeyValuePair<Guid, Guid>(pd.Id, pd.DelegateProfileId))
                .ToListAsync();

            return permissions;
        }
    }
}
