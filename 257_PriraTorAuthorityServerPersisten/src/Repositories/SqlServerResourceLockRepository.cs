/*
 * Implements resource locks as rows in the ResourceLocks table, keyed by resource and resource id
 * and carrying an expiry time. Claims, releases and clean-up each run in their own EF transaction
 * but issue raw SqlCommands over the context's connection, enlisted in that transaction. A claim
 * succeeds only when no unexpired row exists for the key, and replaces an expired row by deleting
 * it before inserting. Errors are logged and rolled back and never thrown, so callers see only a
 * false or zero result.
 */
using System.Data;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Persistence.SqlServer.Mappers;
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;
using PriraTor.AuthorityServer.ResourceLocks.Database;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Repositories;

public class SqlServerResourceLockRepository : IResourceLockRepository {
    readonly ILogger _logger;
    readonly ApplicationDbContext _dbContext;

    /// <summary>
    /// Returns the context's own connection, so raw commands run on the same connection the EF
    /// transaction was started on; the cast assumes the SQL Server provider.
    /// </summary>
    SqlConnection Connection {
        get {
            var con = _dbContext.Database.GetDbConnection();

            if (con.State != ConnectionState.Open) {
                _dbContext.Database.OpenConnection();
            }

            return (SqlConnection)con;
        }
    }

    public SqlServerResourceLockRepository(ApplicationDbContext db_context, ILoggerFactory logger_factory) {
        _logger = logger_factory.CreateLogger<SqlServerResourceLockRepository>();
        _dbContext = db_context;
    }


    /// <summary>
    /// Filtering and ordering are built into the query; AsEnumerable then switches to memory, so
    /// ResourceLockMapper.Map runs on the loaded rows, newest Id first.
    /// </summary>
    public IList<ResourceLockData> GetAllLocks(bool include_expired_locks) {
        var query = _dbContext.ResourceLocks
                              .AsQueryable();

        if (!include_expired_locks) {
            // A lock whose Expires equals the current time still counts as live here, while
            // ClaimLock treats that same lock as reclaimable.
            query = query.Where(l => l.Expires >= DateTime.UtcNow);
        }

        return query.OrderByDescending(l => l.Id)
                    .AsEnumerable()
                    .Select(ResourceLockMapper.Map)
                    .ToArray();
    }

    /// <summary>
    /// Returns true only when this call wrote a new lock; an unexpired lock for the key, even one
    /// held by the same user and machine, leaves the table unchanged and returns false.
    /// </summary>
    public bool ClaimLock(string resource, string resource_id, string user, string machine, int length_seconds) {
        var success = false;

        using (IDbContextTransaction tr = _dbContext.Database.BeginTransaction()) {
            try {

                using (SqlCommand cmd = Connection.CreateCommand()) {
                    // SqlClient rejects a command on a connection with a pending local transaction
                    // unless its Transaction is set to that transaction.
                    cmd.Transaction = (SqlTransaction)tr.GetDbTransaction();

                    // UPDLOCK with HOLDLOCK keeps the row, or the empty key range, locked until
                    // commit, so two concurrent claims for the same key are serialized instead of
                    // both seeing no row and both inserting.
                    cmd.CommandText = "SELECT * FROM ResourceLocks WITH (UPDLOCK, HOLDLOCK) WHERE Resource = @resource AND ResourceId = @resource_id";
                    cmd.Parameters.AddWithValue("@resource", resource);
                    cmd.Parameters.AddWithValue("@resource_id", resource_id);

                    bool createLock = false;
                    
                    using (SqlDataReader rdr = cmd.ExecuteReader()) {
                        if (rdr.Read()) {
                            var expires = SqlServerUtils.SqlValueToDateTime(rdr["Expires"]);
                            // A lock claimed for 30 seconds becomes reclaimable from the 30th
                            // second onward, compared against this process's clock.
                            createLock = DateTime.UtcNow >= expires;
                            if (createLock) {
                                _logger.LogInformation("Expired lock will be reclaimed: {0}-{1} by {2} on {3}", resource, resource_id, user, machine);
                            }
                        }
                        else {
                            createLock = true;
                        }
                    }


                    if (createLock) {
                        // delete first
                        cmd.CommandText = "DELETE FROM ResourceLocks WHERE Resource = @resource AND ResourceId = @resource_id";
                        // The DELETE removes the expired row before the INSERT writes its
                        // replacement; it reuses the @resource and @resource_id parameters already
                        // on cmd, and the three new ones are added alongside them.
                        cmd.ExecuteNonQuery();
            
                        // then insert
                        cmd.CommandText = @"INSERT INTO ResourceLocks (Resource, ResourceId, [User], Machine, Expires) 
                                                VALUES (@resource, @resource_id, @user, @machine, @expires)";
                        cmd.Parameters.AddWithValue("@user", user);
                        cmd.Parameters.AddWithValue("@machine", machine);
                        cmd.Parameters.AddWithValue("@expires", DateTime.UtcNow.AddSeconds(length_seconds));
                        cmd.ExecuteNonQuery();
            
                        _logger.LogInformation("Lock claimed: {0}-{1} by {2} on {3}", resource, resource_id, user, machine);
                    }
        
                    tr.Commit();
                    // The transaction commits in both branches, which releases the range lock
                    // whether or not a row was written.
                    success = createLock;
                }
            }
            catch (Exception ex) {
                _logger.LogError(ex, "Error claiming resource lock '{0}' '{1}' for {2} on {3}", resource, resource_id, user, machine);
                tr.Rollback();
            }
        }
        
        return success;
    }

    /// <summary>
    /// All or nothing: if any claimed key already holds an unexpired lock, no lock is written and
    /// the method returns false.
    /// </summary>
    public bool ClaimAllLocks(List<ResourceLockData> claims) {
        var success = false;

        using (IDbContextTransaction tr = _dbContext.Database.BeginTransaction()) {
            try {

                using (SqlCommand cmd = Connection.CreateCommand()) {
                    cmd.Transaction = (SqlTransaction)tr.GetDbTransaction();

                    // string.Join enumerates the lambda at once, so every parameter is on cmd
                    // before the SELECT runs; two claims give (Resource = @claim_resource0 AND
                    // ResourceId = @claim_resource_id0) OR (Resource = @claim_resource1 AND
                    // ResourceId = @claim_resource_id1).
                    string where_clause = string.Join(" OR ", claims.Select((claim, i) => {
                        cmd.Parameters.AddWithValue("@claim_resource" + i, (object?)claim.Resource ?? DBNull.Value);
                        cmd.Parameters.AddWithValue("@claim_resource_id" + i, (object?)claim.ID ?? DBNull.Value);
                        return $"(Resource = @claim_resource{i} AND ResourceId = @claim_resource_id{i})";
                    }));

                    // This compares against the database UTC clock (SYSUTCDATETIME()), while
                    // ClaimLock compares against DateTime.UtcNow on the server process. Expiry can
                    // therefore differ between the two methods.
                    cmd.CommandText = "SELECT Id FROM ResourceLocks WHERE (Expires > SYSUTCDATETIME()) AND ( " + where_clause + " )";
                    _logger.LogDebug(cmd.CommandText);  

                    bool createLocks = false;
                    
                    using (SqlDataReader rdr = cmd.ExecuteReader()) {
                        // Only the presence of a matching live row matters; the Ids themselves are
                        // not read.
                        createLocks = !rdr.HasRows;
                    }

                    if (createLocks) {
                        
                        // delete any expired versions of the locks
                        cmd.CommandText = "DELETE FROM ResourceLocks WHERE ( " + where_clause + " )";
                        _logger.LogDebug(cmd.CommandText);  
                        cmd.ExecuteNonQuery();

                        // create new locks
                        foreach (var claim in claims) {
                            // then insert
                            cmd.CommandText = @"INSERT INTO ResourceLocks (Resource, ResourceID, [User], Machine, Expires) 
                                                VALUES (@resource, @resource_id, @user, @machine, @expires)";
                            // Clearing drops the @claim_ parameters and the previous iteration's
                            // values, so each insert can add the same parameter names again.
                            cmd.Parameters.Clear();
                            cmd.Parameters.AddWithValue("@resource", claim.Resource);
                            cmd.Parameters.AddWithValue("@resource_id", claim.ID);
                            cmd.Parameters.AddWithValue("@user", claim.User);
                            cmd.Parameters.AddWithValue("@machine", claim.Machine);
                            // Each claim gets its own expiry from its Length, taken from the
                            // process clock at the moment of its insert.
                            cmd.Parameters.AddWithValue("@expires", DateTime.UtcNow.AddSeconds(claim.Length));
                            cmd.ExecuteNonQuery();
            
                            _logger.LogInformation("Lock claimed: {0}-{1} by {2} on {3}", claim.Resource, claim.ID, claim.User, claim.Machine);
                        }
                    }

                    tr.Commit();
                    success = createLocks;
                }
            }
            catch (Exception ex) {
                _logger.LogError(ex, "Error claiming one or more resource locks with ClaimAllLocks");
                tr.Rollback();
            }
        }

        return success;
    }

    /// <summary>
    /// A row is removed only when user and machine match the holder, so a different caller cannot
    /// release the lock; a row whose lock has expired is still deleted if it remains.
    /// </summary>
    public bool ReleaseLock(string resource, string resource_id, string user, string machine) {
        var success = false;

        using (IDbContextTransaction tr = _dbContext.Database.BeginTransaction()) {
            try {

                using (SqlCommand cmd = Connection.CreateCommand()) {
                    cmd.Transaction = (SqlTransaction)tr.GetDbTransaction();

                    cmd.CommandText = "DELETE FROM ResourceLocks WHERE Resource = @resource AND ResourceId = @resource_id AND [User] = @user AND Machine = @machine";

                    cmd.Parameters.AddWithValue("@resource", resource);
                    cmd.Parameters.AddWithValue("@resource_id", resource_id);
                    cmd.Parameters.AddWithValue("@user", user);
                    cmd.Parameters.AddWithValue("@machine", machine);
                    
                    // Returns true when at least one row was deleted; an absent or differently
                    // held lock commits with no change and returns false.
                    if (cmd.ExecuteNonQuery() > 0) {
                        _logger.LogInformation("Lock released: {0}-{1}", resource, resource_id);
                        success = true;
                    }

                    tr.Commit();
                }
            }
            catch(Exception ex) {
                _logger.LogError(ex, "Error releasing resource lock {0}-{1}", resource, resource_id);
                tr.Rollback();
            }
        }
        
        return success;
    }

    /// <summary>
    /// Returns the number of rows deleted, or 0 when nothing had expired or the delete threw.
    /// </summary>
    public int ClearExpiredLocks() {
        var rows = 0;
        
        using (var tr = _dbContext.Database.BeginTransaction()) {
            try {

                using (SqlCommand cmd = Connection.CreateCommand()) {
                    cmd.Transaction = (SqlTransaction)tr.GetDbTransaction();

                    // Uses the database clock, the same one ClaimAllLocks checks expiry against.
                    cmd.CommandText = "DELETE FROM ResourceLocks WHERE SYSUTCDATETIME() > Expires";

                    rows = cmd.ExecuteNonQuery();

                    if (rows > 0) {
                        _logger.LogDebug("Deleted {0} expired resource locks", rows);
                    }

                    tr.Commit();
                }
            }
            catch(Exception ex) {
                _logger.LogError(ex, "Error clearing expired locks");
                tr.Rollback();
            }
        }
        
        return rows;
    }
}
