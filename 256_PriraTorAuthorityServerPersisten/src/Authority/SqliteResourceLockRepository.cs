using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.ResourceLocks.Database;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using ILoggerFactory = Microsoft.Extensions.Logging.ILoggerFactory;


namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority
{
    public class SqliteResourceLockRepository : IResourceLockRepository
    {
        private readonly ILogger _logger;
        private readonly SqliteAuthorityDbContext _dbContext;


        // View of the current database connection, opened on demand
        private Microsoft.Data.Sqlite.SqliteConnection Connection
        {
            // GetDbConnection hands back the context's own connection, so commands made here share
            // EF's transaction. The cast assumes the context is configured with
            // Microsoft.Data.Sqlite.
            get
            {
                var conn = _dbContext.Database.GetDbConnection();
                if (conn.State != System.Data.ConnectionState.Open)
                {
                    // The connection is opened through EF rather than on the raw connection, so EF
                    // knows it is open and can close it along with the context.
                    _dbContext.Database.OpenConnection();
                }
                return (Microsoft.Data.Sqlite.SqliteConnection)conn;
            }
        }

        public SqliteResourceLockRepository(SqliteAuthorityDbContext db_context, ILoggerFactory logger_factory)
        {
            _logger = logger_factory.CreateLogger<SqliteResourceLockRepository>();
            _dbContext = db_context;
        }

        public IList<ResourceLockData> GetAllLocks(bool include_expired_locks)
        {
            var locks = new List<ResourceLockData>();
            try
            {
                using (var query_cmd = Connection.CreateCommand())
                {
                    // The columns are read by name below, so SELECT * depends on the table having
                    // Resource, ResourceID, User, Machine, Created and Expires.
                    query_cmd.CommandText = "SELECT * FROM ResourceLocks";
                    if (!include_expired_locks)
                        query_cmd.CommandText += " WHERE Expires >= CURRENT_TIMESTAMP";
                    query_cmd.CommandText += " ORDER BY ID DESC";
                    using (var rdr = query_cmd.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            locks.Add(new ResourceLockData()
                            {
                                Resource = SqliteUtils.SqlValueToString(rdr["Resource"], ""),
                                ID = SqliteUtils.SqlValueToString(rdr["ResourceID"], ""),
                                User = SqliteUtils.SqlValueToString(rdr["User"], ""),
                                Machine = SqliteUtils.SqlValueToString(rdr["Machine"], ""),
                                Created = SqliteUtils.SqlValueToDateTime(rdr["Created"], DateTime.MinValue),
                                Expires = SqliteUtils.SqlValueToDateTime(rdr["Expires"], DateTime.MinValue),
                            });
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Unexpected DB reader error. We may have lost DB connectivity. Log the error and exit
                _logger.LogError("GetAllLocks: SQL error. {0}", e.Message);
            }

            return locks;
        }

        /* Records a new resource lock and returns whether we successfully claimed for this resource and ID.
           Callers should check this value to determine whether to proceed with whatever operation they were attempting
           with this lock against the given resource */
        public bool ClaimLock(string resource, string resource_id, string user, string machine, int length_seconds)
        {
            bool lock_claimed = false;

            // Wrap this in a SQLite transaction so we can delete/insert atomically
            using (var transaction = _dbContext.Database.BeginTransaction())
            {
                try
                {
                    using (var cmd = Connection.CreateCommand())
                    {
                        cmd.Transaction = (Microsoft.Data.Sqlite.SqliteTransaction)transaction.GetDbTransaction();

                        // First, check if there's an existing lock for this resource & ID. If so, check whether it's expired
                        cmd.CommandText = "SELECT * FROM ResourceLocks WHERE Resource = @resource AND ResourceID = @resource_id";
                        cmd.Parameters.AddWithValue("@resource", resource);
                        cmd.Parameters.AddWithValue("@resource_id", resource_id);

                        var allow_modify = false;

                        using (var query_rdr = cmd.ExecuteReader())
                        {
                            if (query_rdr.Read())
                            {
                                var expiration = SqliteUtils.SqlValueToDateTime(query_rdr["Expires"], null);
                                // A row with an Expires value that cannot be read gives null.
                                // Comparing a DateTime with null is false, so that row counts as
                                // still held and blocks the claim.
                                allow_modify = DateTime.UtcNow >= expiration;
                                if (allow_modify)
                                {
                                    _logger.LogInformation("Expired lock will be reclaimed: {0}-{1} by {2} on {3}", resource, resource_id, user, machine);
                                }
                            }
                            else
                            {
                                // No existing record for this resource and ID, allow insert
                                allow_modify = true;
                            }
                        }

                        if (allow_modify)
                        {
                            // Delete any existing lock for this resource and ID
                            cmd.CommandText = "DELETE FROM ResourceLocks WHERE Resource = @resource AND ResourceID = @resource_id";
                            // The row is deleted before the insert and both run in one
                            // transaction, so another claim never sees the row missing. This
                            // matters if (Resource, ResourceID) is kept unique.
                            cmd.ExecuteNonQuery();

                            // Insert the new lock
                            cmd.CommandText = @"INSERT INTO ResourceLocks (Resource, ResourceID, User, Machine, Expires) 
                                                VALUES (@resource, @resource_id, @user, @machine, @expires)";
                            // @resource and @resource_id are still bound from the SELECT because
                            // the same command is reused. Only the new columns are added here, and
                            // adding them twice would clash.
                            cmd.Parameters.AddWithValue("@user", user);
                            cmd.Parameters.AddWithValue("@machine", machine);
                            // Stored as UTC, matching the UtcNow check above. If length_seconds is
                            // zero or negative, the lock is already expired and the next claimant
                            // can take it over.
                            cmd.Parameters.AddWithValue("@expires", DateTime.UtcNow.AddSeconds(length_seconds));

                            cmd.ExecuteNonQuery();

                            _logger.LogInformation("Lock claimed: {0}-{1} by {2} on {3}", resource, resource_id, user, machine);
                        }

                        // Commit runs even when the lock is refused, ending the read-only
                        // transaction, so the result reflects allow_modify and not an error.
                        transaction.Commit();
                        // This is set only after the commit succeeds. If the commit throws, the
                        // result stays false.
                        lock_claimed = allow_modify;
                    }
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Error claiming resource lock '{0}' '{1}' for {2} on {3}", resource, resource_id, user, machine);
                    // If Rollback throws, for example after a broken connection, the exception
                    // leaves the method and false is not returned.
                    transaction.Rollback();
                }
            }

            return lock_claimed;
        }

        /* Record many new resource locks in a single DB operation and returns whether we successfully claimed for all resource and ID pairs.
           Callers should check this value to determine whether to proceed with whatever operation they were attempting
           with these locks against the given resources */
        public bool ClaimAllLocks(List<ResourceLockData> claims)
        {
            var locks_claimed = false;

            // Wrap this in a SQLite transaction so we can delete/insert atomically
            using (var transaction = _dbContext.Database.BeginTransaction())
            {
                try
                {
                    using (var cmd = Connection.CreateCommand())
                    {
                        cmd.Transaction = (Microsoft.Data.Sqlite.SqliteTransaction)transaction.GetDbTransaction();

                        // Build up a dynamic WHERE clause to find existing lock rows for specified resource and resource_id pairs
                        // where lock has not yet expired
                        var combined_criteria = string.Join(" OR ", claims.Select(claim =>
                        {
                            // Each claim's Resource and ID are quoted into the SQL text here
                            // rather than bound as parameters, and the same text is reused by the
                            // DELETE below. With an empty claims list the joined text is empty and
                            // the SELECT fails to parse; the catch then rolls back and the method
                            // returns false.
                            return $"(Resource = {SqliteUtils.QuoteValue(claim.Resource)} AND ResourceID = {SqliteUtils.QuoteValue(claim.ID)})";
                        }));

                        // Unlike the single claim, which compares the stored Expires against
                        // DateTime.UtcNow in .NET, this check compares against SQLite's
                        // CURRENT_TIMESTAMP as text. Both sides must use the same UTC text format
                        // for the comparison to hold.
                        cmd.CommandText = "SELECT ID FROM ResourceLocks WHERE (Expires > CURRENT_TIMESTAMP) AND ( " + combined_criteria + " )";

                        _logger.LogDebug(cmd.CommandText);

                        var allow_modify = false;

                        using (var query_rdr = cmd.ExecuteReader())
                        {
                            // HasRows is enough here: any unexpired row matching any pair refuses
                            // the whole batch, so nothing is deleted or inserted unless every pair
                            // is free.
                            allow_modify = !query_rdr.HasRows;
                        }

                        if (allow_modify)
                        {
                            // No existing lock rows, allow deleting existing rows and insert of new rows
                            // Delete any existing locks for any of these resources and IDs
                            cmd.CommandText = "DELETE FROM ResourceLocks WHERE ( " + combined_criteria + " )";

                            _logger.LogDebug(cmd.CommandText);

                            cmd.ExecuteNonQuery();

                            foreach (var claim in claims)
                            {
                                // Insert the new lock
                                cmd.CommandText = @"INSERT INTO ResourceLocks (Resource, ResourceID, User, Machine, Expires) 
                                                VALUES (@resource, @resource_id, @user, @machine, @expires)";
                                // The parameters are added anew on each pass of the loop. The
                                // SELECT and DELETE above bound none, because their values sit in
                                // the SQL text.
                                cmd.Parameters.Clear();
                                cmd.Parameters.AddWithValue("@resource", claim.Resource);
                                cmd.Parameters.AddWithValue("@resource_id", claim.ID);                                
                                cmd.Parameters.AddWithValue("@user", claim.User);
                                cmd.Parameters.AddWithValue("@machine", claim.Machine);
                                // Each row gets its own UtcNow, so expiry times within one batch
                                // can differ slightly. Claim.Length is in seconds, for example 300
                                // gives a lock that ends five minutes after this insert.
                                cmd.Parameters.AddWithValue("@expires", DateTime.UtcNow.AddSeconds(claim.Length));

                                cmd.ExecuteNonQuery();

                                _logger.LogInformation("Lock claimed: {0}-{1} by {2} on {3}", claim.Resource, claim.ID, claim.User, claim.Machine);
                            }
                        }

                        transaction.Commit();
                        // A refused batch still commits, but nothing was written, so false means
                        // the locks were held and no error occurred. Errors also give false,
                        // through the catch.
                        locks_claimed = allow_modify;
                    }
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Error claiming one or more resource locks with ClaimAllLocks");
                    transaction.Rollback();
                }
            }

            return locks_claimed;
        }

        // Deletes one or more resource locks and returns whether any were released
        public bool ReleaseLock(string resource, string resource_id, string user, string machine)
        {
            var lock_released = false;

            // Wrap this in a SQLite transaction so we can delete atomically
            using (var transaction = _dbContext.Database.BeginTransaction())
            {
                try
                {
                    using (var cmd = Connection.CreateCommand())
                    {
                        cmd.Transaction = (Microsoft.Data.Sqlite.SqliteTransaction)transaction.GetDbTransaction();

                        // Attempt to delete resource locks for this resource and ID, assuming we are the only ones who claimed them
                        // Even if our local expiration has passed, we can let the client path release attempts complete normally.
                        // This is because we may have just gone through a massive intermittent delay (e.g. breakpoint at this specific code path) that
                        // may not be completed by the time the client thinks it can release the lock.
                        // If we still had the lock in time and haven't since deleted it to make room for another user, we will honor the release request
                        cmd.CommandText = "DELETE FROM ResourceLocks WHERE Resource = @resource AND ResourceID = @resource_id AND User = @user AND Machine = @machine";
                        cmd.Parameters.AddWithValue("@resource", resource);
                        cmd.Parameters.AddWithValue("@resource_id", resource_id);
                        cmd.Parameters.AddWithValue("@user", user);
                        cmd.Parameters.AddWithValue("@machine", machine);

                        var num_records_deleted = cmd.ExecuteNonQuery();

                        // Zero rows deleted is not an error. The lock was never held, was taken
                        // over, or was already purged.
                        if (num_records_deleted > 0)
                        {
                            _logger.LogInformation("Lock released: {0}-{1}", resource, resource_id);
                            lock_released = true;
                        }

                        transaction.Commit();
                    }
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Error releasing resource lock {0}-{1}", resource, resource_id);
                    transaction.Rollback();
                }
            }

            return lock_released;
        }

        public int ClearExpiredLocks()
        {
            int num_records_deleted = 0;

            // Wrap this in a SQLite transaction so we can delete atomically
            using (var transaction = _dbContext.Database.BeginTransaction())
            {
                try
                {
                    using (var cmd = Connection.CreateCommand())
                    {
                        cmd.Transaction = (Microsoft.Data.Sqlite.SqliteTransaction)transaction.GetDbTransaction();

                        // The comparison is strictly greater than, so a lock expiring at this
                        // exact second survives one more pass. GetAllLocks uses >= for the same
                        // boundary.
                        cmd.CommandText = "DELETE FROM ResourceLocks WHERE CURRENT_TIMESTAMP > Expires";

                        num_records_deleted = cmd.ExecuteNonQuery();

                        if (num_records_deleted > 0)
                        {
                            // The returned count is the number of rows deleted. It stays 0 if the
                            // delete throws, even though the transaction is rolled back.
                            _logger.LogDebug("Deleted {0} expired resource locks", num_records_deleted);
                        }

                        transaction.Commit();
                    }
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Error clearing expired locks");
                    transaction.Rollback();
                }
            }

            return num_records_deleted;
        }
    }
}
