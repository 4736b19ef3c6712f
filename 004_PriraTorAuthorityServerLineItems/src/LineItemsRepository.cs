using PriraTor.AuthorityServer.LineItems.EntityFramework;
using PriraTor.AuthorityServer.LineItems.EntityFramework.Models;
using PriraTor.AuthorityServer.LineItems.Logging;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PriraTor.AuthorityServer.LineItems
{
    /// <summary>
    /// Wraps one LineItemsDbContext, so every call shares its change tracker. A failed save leaves
    /// state in that tracker that affects later saves.
    /// </summary>
    public class LineItemsRepository : ILineItemsRepository
    {
        readonly LineItemsDbContext _context;

        public LineItemsRepository(LineItemsDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Get GridProfiles with their various collections (e.g. Input/OutputDocuments) eager loaded
        /// </summary>
        /// <param name="enable_tracking">If false, no change tracking will be setup for the entities Entity Framework is loading</param>
        private IQueryable<GridProfile> GridProfilesWithDocuments(bool enable_tracking)
        {
            var query = _context.GridProfiles
                .Include(profile => profile.InputDocuments)
                .Include(profile => profile.OutputDocuments);

            // Untracked results cannot be saved back through SaveChangesAsync unless they are
            // attached again, for example through BeginUpdate.
            if (enable_tracking)
            {
                return query;
            }
            else
            {
                return query.AsNoTracking<GridProfile>();
            }
        }

        public async Task<LineItemsDbResult> InsertAsync(GridProfile item)
        {
            try
            {
                _context.GridProfiles.Add(item);

                await _context.SaveChangesAsync();

                return LineItemsDbResult.Success();
            }
            catch (DbUpdateException ex)
            {
                // Remove the entry from the context. If the DB did not commit, but the context
                // has the entry, then saving the context later (e.g. updating another profile)
                // would fail Entity Framework's concurancy checks.
                _context.GridProfiles.Remove(item);

                return HandleError(ex);
            }
        }

        public async Task<LineItemsDbResult> DeleteAsync(GridProfile item)
        {
            try
            {
                _context.GridProfiles.Remove(item);

                await _context.SaveChangesAsync();

                return LineItemsDbResult.Success();
            }
            catch (DbUpdateException ex)
            {
                // On error, ensure the item is saved back to the context. If the DB did not commit but the context
                // were to stay as it is (without the entry), then saving the context later (e.g. updating another record)
                // would fail Entity Framework's concurancy checks.
                _context.GridProfiles.Add(item);

                return HandleError(ex);
            }
        }

        /// <summary>
        /// Attaches the item and marks it modified, so the next SaveChangesAsync writes all of its
        /// properties. The returned instance is the tracked entity.
        /// </summary>
        public GridProfile BeginUpdate(GridProfile item)
        {
            return _context.Update(item).Entity;
        }

        /// <summary>
        /// Tracking is off by default, so loaded profiles are read-only unless enable_tracking is
        /// true. Returns null when no profile has the id.
        /// </summary>
        public Task<GridProfile> FindByIdAsync(Guid id, bool enable_tracking = false)
        {
            return GridProfilesWithDocuments(enable_tracking).FirstOrDefaultAsync(profile => profile.Id == id);
        }

        public async Task<IEnumerable<GridProfile>> ListAsync(bool enable_tracking = false)
        {
            return await GridProfilesWithDocuments(enable_tracking).ToListAsync();
        }

        public async Task<LineItemsDbResult> SaveChangesAsync()
        {
            try
            {
                await _context.SaveChangesAsync();

                return LineItemsDbResult.Success();
            }
            catch (DbUpdateException ex)
            {
                return HandleError(ex);
            }
        }

        /// <summary>
        /// Overwrites the tracked values with the current database row. This lets a caller refresh
        /// an entity after a concurrency error before retrying.
        /// </summary>
        public async Task ReloadAsync(GridProfile item)
        {
            await _context.Entry(item).ReloadAsync();
        }

        public async Task ReloadAsync(InputDocument item)
        {
            await _context.Entry(item).ReloadAsync();
        }

        public async Task ReloadAsync(OutputDocument item)
        {
            await _context.Entry(item).ReloadAsync();
        }

        private static readonly ILog _log = LogProvider.GetCurrentClassLogger();

        /// <summary>
        /// Logs and classifies a failed save. A concurrency failure is checked first because
        /// DbUpdateConcurrencyException derives from DbUpdateException.
        /// </summary>
        private static LineItemsDbResult HandleError(DbUpdateException ex)
        {
            _log.WarnException(ex.Message, ex);

            if (ex is DbUpdateConcurrencyException)
            {
                bool grid_profile_failed_concurrency_checks = false;

                // Every conflicting entry is logged, but only a GridProfile entry sets the flag.
                foreach (var entry in ex.Entries)
                {
                    if (entry.Entity is GridProfile)
                    {
                        grid_profile_failed_concurrency_checks = true;
                    }

                    LogEntityProperties(entry);
                }

                return LineItemsDbResult.ConcurrencyError(ex.Message, grid_profile_failed_concurrency_checks);
            }
            else
            {
                // Only an SQLite error code of 19 maps to a constraint error. Any other inner
                // exception, or none, becomes a general error.
                if (ex.InnerException is SqliteException inner)
                {
                    switch (inner.SqliteErrorCode)
                    {
                        case 19: //constraint failed
                            return LineItemsDbResult.ContraintError(inner.Message);
                    }
                }

                return LineItemsDbResult.GeneralError(ex.Message);
            }
        }

        private static void LogEntityProperties(EntityEntry entry)
        {
            var orig_value = entry.OriginalValues;
            var curr_value = entry.CurrentValues;
            // Queries the database for each entry. It returns null when the row no longer exists,
            // such as after a concurrent delete, hence the null-conditional below.
            var db_value = entry.GetDatabaseValues();

            foreach (var prop in curr_value.Properties)
            {
                var original = orig_value[prop];

                // Byte arrays, such as the row version, are logged as Base64 text, because
                // interpolating a byte[] would print only its type name.
                if (original is byte[] bytes)
                {
                    original = Convert.ToBase64String(bytes);
                }

                var current = curr_value[prop];

                if (current is byte[] bytes2)
                {
                    current = Convert.ToBase64String(bytes2);
                }

                var database = db_value?[prop];

                if (database is byte[] bytes3)
                {
                    database = Convert.ToBase64String(bytes3);
                }

                _log.Warn($"- Property '{prop.Name}': Original='{original}' Current='{current}' Database='{database}'");
            }
        }

        /// <summary>
        /// Set the original value for 'rowversion' used for concurrency checking. If the object will not be updated
        /// but the version in the database can change, must be called before any other calls to the db repository in order
        /// for the value in the database to be used for concurrency checks. 
        /// </summary>
        public void SetRowVersionForConcurrenyCheck(object item, byte[] row_version)
        {
            // The property is looked up by the name "RowVersion", so the entity type must have a
            // property with that name. A mismatch makes the save fail as a concurrency error.
            _context.Entry(item).Property("RowVersion").OriginalValue = row_version;
        }
    }
}
