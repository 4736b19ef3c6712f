/*
 * Synchronous lookups of the profiles related to one identity: those it manages, and those that
 * granted it delegate permissions. Each method blocks on an async EF query with .Result and
 * returns an empty array for a null or empty identity.
 */
using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Account.Profile.Sqlite.Services
{
    public class SqliteProfileManagerService : IProfileManagerService
    {
        private readonly SqliteProfileContext _context;

        public SqliteProfileManagerService(SqliteProfileContext context)
        {
            _context = context;
        }

        public IProfile[] GetManagedSummary(string identityId)
        {
            if (string.IsNullOrEmpty(identityId))
            {
                return Array.Empty<IProfile>();
            }

            // Manager stores the manager's IdentityId, so the identity string is compared directly
            // and no profile lookup is needed first.
            var managed = _context.Profiles
                .Include(p => p.ManagerProfile)
                .Where(p => p.Manager == identityId && p.Manager != null)
                .ToListAsync().Result

                .Select(dto => new SqliteProfile(dto))
                .ToArray();

            return managed;
        }
        
        public IProfile[] GetDelegatedSummary(string identityId)
        {
            if (string.IsNullOrEmpty(identityId))
            {
                return Array.Empty<IProfile>();
            }

            // Delegation rows store Guid profile ids, so the identity is first resolved to its
            // profile. An unknown identity yields an empty array.
            var profile = _context.Profiles.AsNoTracking().Where(p => p.IdentityId == identityId).FirstOrDefaultAsync().Result;
            if (profile == null)
            {
                return Array.Empty<IProfile>();
            }

            // This is the reverse of GetDelegatePermissionProfiles. It finds rows where this
            // profile is the delegate and returns the granting profiles.
            var delegates = _context.DelegatePermissions
                .AsNoTracking()
                .Include(p => p.Profile)
                .Where(p => p.DelegateProfileId == profile.Id)
                .Select(p => p.Profile)
                .ToListAsync().Result;

            if (!delegates.Any())
            {
                return Array.Empty<IProfile>();
            }

            var managed = delegates.Select(dto => new SqliteProfile(dto)).ToArray();

            return managed;
        }
    }
}
