/*
 * Keeps each profile's user-defined values in step with the definitions listed in the settings
 * model, keyed by each definition's InternalKey. PopulateDefault and SyncFromPrincipal load one
 * profile by IdentityId together with its values, walk every configured definition, add missing
 * rows, and save once at the end, returning true only when something changed. The other methods
 * act straight on the value table: they remove a key from all profiles, give every profile a row
 * for a new definition, or set one profile's value. All methods share one StorageContext, so rows
 * added or changed stay pending until that method's SaveChangesAsync.
 */
namespace PriraTor.WebApps.Account.Profile.Sqlite.Services
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Administration.Storage;
    using Administration.Infrastructure.Models;
    using System.Security.Claims;
    using PriraTor.WebApps.Account.UserDefined;
    using PriraTor.WebApps.Util;
    using Microsoft.EntityFrameworkCore;
    using Administration.Storage.Dto.Profiles;

    public class ProfileUserDefinedService : IProfileUserDefinedService
    {
        private readonly StorageContext _context;
        /// <summary>
        /// Supplies the definition list that drives both sync loops; each definition contributes
        /// Id, InternalKey, ExternalKey, DefaultValue and SyncValue.
        /// </summary>
        private readonly SettingsModel _settingsModel;

        public ProfileUserDefinedService(StorageContext context, SettingsModel settingsModel)
        {
            _context = context;
            _settingsModel = settingsModel;
        }

        public async Task<bool> PopulateDefault(string userId)
        {
            var userProfile = await _context.Profiles.Include(p => p.UserDefinedValues).Where(p => p.IdentityId == userId).FirstOrDefaultAsync();
            if (userProfile == null) return false;
            var modified = false;
            foreach (var definition in _settingsModel.UserDefinedValueConfiguration.UserDefinedValues)
            {
                var profileValue = userProfile.UserDefinedValues.FirstOrDefault(y => y.Key == definition.InternalKey);

                string newValue = null;
                // Only definitions with SyncValue false get the default; a SyncValue definition
                // with no row gets a row whose Value is null.
                if (!definition.SyncValue)
                {
                    if (profileValue == null || (profileValue != null && profileValue.Value != definition.DefaultValue)) 
                        newValue = definition.DefaultValue;
                }

                // Only missing rows are written; an existing row is left as it is, even when
                // newValue was set because it differs from the default.
                if (profileValue == null)
                {
                    // populate default
                    profileValue = new ProfileUserDefinedValue
                    {
                        DefinedValueId = definition.Id,
                        Key = definition.InternalKey,
                        ProfileId = userProfile.Id,
                        Value = newValue
                    };
                    await _context.AddAsync(profileValue);
                    modified = true;
                }
            }

            // With no profile rows missing, nothing is saved and false is returned.
            if (modified)
            {
                await _context.SaveChangesAsync();
                return true;
            }
            return false;
        }

        public async Task<bool> SyncFromPrincipal(ClaimsPrincipal principal)
        {
            var userProfile = await _context.Profiles.Include(p => p.UserDefinedValues).Where(p => p.IdentityId == principal.GetUserId()).FirstOrDefaultAsync();
            if (userProfile == null) return false;
            var modified = false;
            foreach (var definition in _settingsModel.UserDefinedValueConfiguration.UserDefinedValues)
            {
                var profileValue = userProfile.UserDefinedValues.FirstOrDefault(y => y.Key == definition.InternalKey);

                string newValue = null;
                // Takes the first claim whose type equals ExternalKey, giving null when the
                // principal has no such claim or the key is empty.
                if (!string.IsNullOrEmpty(definition.ExternalKey))
                {
                    newValue = principal.FindFirst(definition.ExternalKey)?.Value;
                }

                // For a definition with SyncValue false, the default beats the claim only when the
                // row is created; an existing row can still be overwritten by a claim value below.
                if (!definition.SyncValue)
                {
                    if (profileValue == null)
                        newValue = definition.DefaultValue;
                }

                if (profileValue == null)
                {
                    // populate default
                    profileValue = new ProfileUserDefinedValue 
                    {
                        DefinedValueId = definition.Id,
                        Key = definition.InternalKey, 
                        ProfileId = userProfile.Id,
                        Value = newValue
                    };
                    await _context.AddAsync(profileValue);
                    modified = true;
                }
                else if (profileValue.Value != newValue && newValue != null)
                {
                    // update property
                    profileValue.Value = newValue;
                    modified = true;
                }
            }
            
            if (modified)
            {
                var count = await _context.SaveChangesAsync();
                return true;
            }
            return false;
        }

        public async Task DeleteUserDefinedValue(string key)
        {
            // Gathers the ids of this key's rows across all profiles.
            var ids = await _context.UserDefinedValues.Where(y => y.Key == key).Select(y => y.Id).ToListAsync();
            // Removes each row through a new entity that carries only its Id, so the rows are
            // deleted by key without loading their other columns.
            _context.RemoveRange(ids.Select(y => new ProfileUserDefinedValue {Id = y}));
            await _context.SaveChangesAsync();
        }

        public async Task NewUserDefinedValue(Guid definedValueId, string key, string defaultValue)
        {
            // Profiles are only read for their Id, so they are loaded without tracking.
            var profiles = await _context.Profiles.AsNoTracking().ToListAsync();
            foreach (var profile in profiles)
            {
                await _context.AddAsync(new ProfileUserDefinedValue
                {
                    Key = key,
                    ProfileId = profile.Id,
                    DefinedValueId = definedValueId,
                    Value = defaultValue
                });
            }
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// The username argument is compared with IdentityId; the method returns quietly when
        /// either the profile or its row for the key is missing.
        /// </summary>
        public async Task UpdateUserDefinedValue(string username, string key, string value)
        {
            var userProfile = await _context.Profiles.AsNoTracking().Where(p => p.IdentityId == username).FirstOrDefaultAsync();
            if (userProfile == null) return;
            // This query is tracked, so changing Value below is what SaveChangesAsync writes back.
            var upv = await _context.UserDefinedValues.Where(p => p.ProfileId == userProfile.Id && p.Key == key).FirstOrDefaultAsync();
            if (upv == null) return;
            upv.Value = value;
            await _context.SaveChangesAsync();
        }
    }
}
