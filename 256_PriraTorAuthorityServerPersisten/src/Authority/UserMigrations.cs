/*
 * Moves accounts from a legacy Users table into the ASP.NET Core Identity tables and then drops
 * the legacy table. DoMigrations opens one transaction, checks sqlite_master for the table, and
 * only if it is there looks up the Admin role and passes it on as the fallback role.
 * MigrateUsersFromOldTable reads each legacy row, updates the hash of a matching Identity user or
 * adds a new one, queues a role link, then drops the old table and saves. An exception anywhere
 * ends in rollback, so the legacy table and the Identity tables stay as they were and DoMigrations
 * returns false.
 */
using System.Data.Common;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using PriraTor.AuthorityServer.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority;

public class UserMigrations
{
    private readonly ILogger _logger;
    private readonly SqliteAuthorityDbContext _applicationDbContext;
    private readonly ILookupNormalizer _lookupNormalizer;

    public UserMigrations(ILogger<UserMigrations> logger, SqliteAuthorityDbContext application_db_context, ILookupNormalizer lookup_normalizer)
    {
        _logger = logger;
        _applicationDbContext = application_db_context;
        _lookupNormalizer = lookup_normalizer;
    }

    /// <returns>True if successful</returns>
    public bool DoMigrations()
    {
        // Every step below, including the DROP TABLE and SaveChanges, runs inside this one
        // transaction.
        using var tran = _applicationDbContext.Database.BeginTransaction();
        try
        {
            // With no legacy table, nothing is changed and the method still commits and returns
            // true.
            var user_table_exits = TableExists(tran, "Users");
            if (user_table_exits)
            {
                // First throws when no Admin role exists; the catch then rolls back and returns
                // false.
                var admin_role = _applicationDbContext.Roles.First(r => r.Name == BuiltinRoles.Admin.Name)!;
                MigrateUsersFromOldTable(tran, admin_role);
            }

            tran.Commit();
            return true;
        }
        catch (Exception e)
        {
            _logger.LogError(e, e.ToString());
            tran.Rollback();
            return false;
        }
    }

    private bool TableExists(IDbContextTransaction context, string table_name)
    {
        var db_tran = context.GetDbTransaction();
        // use native SqliteCommand to avoid issues with injection and mixing with
        // Dapper or whatever ORM.
        try
        {
            // Runs on the EF transaction's own connection and joins that transaction.
            using var cmd = (SqliteCommand)db_tran.Connection!.CreateCommand();
            cmd.Transaction = (SqliteTransaction?)db_tran;
            // COLLATE NOCASE lets a table named users or USERS match too.
            cmd.CommandText =
                "SELECT name FROM sqlite_master WHERE type='table' AND name = @TableName COLLATE NOCASE";
            cmd.Parameters.AddWithValue("@TableName", table_name);

            // ExecuteScalar returns null when no row matches, which means the table is absent.
            var res = cmd.ExecuteScalar();

            return res != null;
        }
        catch (System.Exception e)
        {
            _logger.LogError(e, e.ToString());
            // Rethrows after logging so DoMigrations rolls back.
            throw;
        }
    }

    private void MigrateUsersFromOldTable(IDbContextTransaction context, IdentityRole default_role)
    {
        _logger.LogInformation("Migrating users from old table");
        var db_tran = context.GetDbTransaction();
        // Roles are loaded once into an array, so the role match for each row runs in memory.
        var roles = _applicationDbContext.Roles.ToArray()!;

        // use native SqliteCommand to avoid issues with injection and mixing with
        // Dapper or whatever ORM.
        using var cmd = (SqliteCommand)db_tran.Connection!.CreateCommand();
        cmd.Transaction = (SqliteTransaction?)db_tran;
        cmd.CommandText = "SELECT * FROM Users;";
        using (var rdr = cmd.ExecuteReader())
        {
            // check to see if Role column exists
            var has_roles = false;
            // Equals here is an ordinal, case-sensitive comparison, so only a column named exactly
            // Role counts; without it every user gets default_role.
            for (int i = 0; i < rdr.FieldCount; i++)
            {
                if (rdr.GetName(i).Equals("Role"))
                {
                    has_roles = true;
                    break;
                }
            }

            // migrate users
            while (rdr.Read())
            {
                var username = Convert.ToString(rdr["Username"])!;
                // Existing Identity users are found by this normalised name, so a legacy row whose
                // normalised name matches an existing user updates that user instead of adding a
                // duplicate.
                var normalised_username = _lookupNormalizer.NormalizeName(username)!;
                // The legacy Password value is copied unchanged into PasswordHash.
                var password_hash = Convert.ToString(rdr["Password"]);

                // // if user already exists, just update the password
                var user = _applicationDbContext.Users.FirstOrDefault(u => u.NormalizedUserName == normalised_username);
                if (user is not null)
                {
                    _logger.LogInformation("Updating existing user {Username}", username);
                    // Marks the tracked user as modified; the hash set on the next line is still
                    // saved because SaveChanges detects changes later.
                    _applicationDbContext.Users.Update(user);
                    user.PasswordHash = password_hash;
                }
                else
                {
                    _logger.LogInformation("Migrating user {Username}", username);
                    // The IdentityUser constructor sets UserName and a new Id, which the role link
                    // below uses before anything is saved.
                    user = new IdentityUser(username)
                    {
                        // note: Some fields don't get copied. They will be regenerated.
                        NormalizedUserName = normalised_username,
                        PasswordHash = password_hash,
                    };
                    _applicationDbContext.Users.Add(user);
                }

                // admin is already assigned admin role
                if (user.UserName != "Admin")
                {
                    // Only a user named exactly Admin is skipped; every other row, new or existing
                    // user, gets one role link queued.
                    string? normalised_role_name = null;
                    if (has_roles)
                    {
                        var role_name = Convert.ToString(rdr["Role"])!;
                        normalised_role_name = _lookupNormalizer.NormalizeName(role_name);
                    }
                    // A Role value with no role of matching NormalizedName falls back to
                    // default_role, the Admin role supplied by DoMigrations.
                    var role = roles.FirstOrDefault(r => r.NormalizedName == normalised_role_name) ?? default_role;
                    _applicationDbContext.UserRoles.Add(new IdentityUserRole<string>()
                    {
                        RoleId = role.Id,
                        UserId = user.Id,
                    });
                }
            }
        }

        _logger.LogInformation("Dropping old Users table");

        // have to finish the current reader before using the connection again
        using var cmd2 = (SqliteCommand)db_tran.Connection!.CreateCommand();
        cmd.Transaction = (SqliteTransaction?)db_tran;
        // The drop is part of the same transaction, so a failure in SaveChanges and the rollback
        // that follows restore the legacy table.
        cmd.CommandText = "DROP TABLE Users;";
        cmd.ExecuteNonQuery();
        // The queued user, password and role changes are written only here, inside the still open
        // transaction; DoMigrations' Commit makes them permanent.
        _applicationDbContext.SaveChanges();
    }
}
