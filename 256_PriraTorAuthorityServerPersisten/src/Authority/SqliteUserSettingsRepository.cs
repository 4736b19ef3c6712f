/*
 * Stores per-user name/value settings in the UserSetting table of the SQLite authority database.
 * Reads go through the EF Core context, while inserts and updates run as Dapper SQL on the
 * context's own connection inside a transaction begun through EF, so both paths share one
 * connection and transaction. SetUserSetting and UpdateUserSetting each check for an existing row
 * and hand off to the other, so either acts as an upsert, and both return the row as re-read after
 * the write. Write errors are logged and rolled back rather than thrown.
 */
using System.Data;
using Dapper;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Users.Database;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority;

public class SqliteUserSettingsRepository : IUserSettingsRepository
{
    private readonly ILogger _logger;
    private readonly SqliteAuthorityDbContext _dbContext;

    /// <summary>
    /// Returns the context's underlying connection, opening it through EF first if it is not open,
    /// so Dapper runs on the connection the EF transaction belongs to; the cast requires a
    /// Microsoft.Data.Sqlite connection.
    /// </summary>
    private SqliteConnection Connection
    {
        get
        {
            var connection = _dbContext.Database.GetDbConnection();
            if (connection.State != ConnectionState.Open)
            {
                _dbContext.Database.OpenConnection();
            }
            return (SqliteConnection)connection;
        }
    }

    public SqliteUserSettingsRepository(SqliteAuthorityDbContext db_context, ILogger<SqliteUserSettingsRepository> logger)
    {
        _logger = logger;
        _dbContext = db_context;
    }

    public IList<UserSetting> GetUserSettings(string username)
    {
        // The username filter runs in the query; AsEnumerable makes the mapping run on the loaded
        // rows. An unknown username gives an empty array.
        return _dbContext.UserSettings
            .Where(u => u.Username == username)
            .AsEnumerable()
            .Select(UserSettingMapper.MapUserSetting)
            .ToArray();
    }

    public UserSetting? GetUserSetting(string username, string setting_name)
    {
        // Matches on both username and name; returns null when no row matches.
        var setting = _dbContext.UserSettings.FirstOrDefault(u => u.Username == username && u.Name == setting_name);
        if (setting != null)
        {
            return UserSettingMapper.MapUserSetting(setting);
        }
        return null;
    }

    public bool SetUserSettings(string username, List<string> names, string setting_value)
    {
        // Writes the same value under every name in turn; each SetUserSetting result is discarded
        // and true is returned regardless. An empty list writes nothing.
        foreach (var name in names)
        {
            SetUserSetting(username, name, setting_value);
        }
        return true;
    }

    public UserSetting? SetUserSetting(string username, string setting_name, string setting_value)
    {
        // A call for a name that already exists goes to UpdateUserSetting, so it changes the value
        // instead of inserting a second row.
        if (GetUserSetting(username, setting_name) != null)
        {
            return UpdateUserSetting(username, setting_name, setting_value);
        }

        using (var tran = _dbContext.Database.BeginTransaction())
        {
            try
            {
                var connection = Connection;
                var sql = "INSERT INTO UserSetting (Username, Name, Value) VALUES (@Username, @Name, @Value)";
                var db_tran = tran.GetDbTransaction();
                // Passing db_tran makes the Dapper command part of the transaction begun through
                // EF, which the Commit and Rollback here control.
                connection.Execute(sql, new { Username = username, Name = setting_name, Value = setting_value }, db_tran);
                tran.Commit();
            }
            catch (Exception e)
            {
                // The error is not rethrown; the re-read at the end then returns null if the
                // insert did not happen.
                _logger.LogError("AddUserSetting: SQL error. {0}", e.Message);
                tran.Rollback();
            }
        }

        // Re-reads through EF, so the result carries the ID the database assigned, e.g. inserting
        // ("bob", "theme", "dark") returns that row with its new ID.
        return GetUserSetting(username, setting_name);
    }

    private UserSetting? UpdateUserSetting(string username, string setting_name, string setting_value)
    {
        // Mirror of the check in SetUserSetting: a missing row is inserted instead.
        if (GetUserSetting(username, setting_name) == null)
        {
            return SetUserSetting(username, setting_name, setting_value);
        }

        using (var tran = _dbContext.Database.BeginTransaction())
        {
            try
            {
                var connection = Connection;
                var sql = "UPDATE UserSetting SET Value = @Value WHERE Username = @Username AND Name = @Name";
                var db_tran = tran.GetDbTransaction();
                // Changes every row with this username and name; an update that touches zero rows
                // is not treated as an error.
                connection.Execute(sql, new { Username = username, Name = setting_name, Value = setting_value }, db_tran);
                tran.Commit();
            }
            catch (Exception e)
            {
                _logger.LogError("UpdateUserSetting: SQL error. {0}", e.Message);
                tran.Rollback();
            }
        }

        // Returns the row as now stored; after a rolled-back update this is the old value.
        return GetUserSetting(username, setting_name);
    }

    public bool DeleteUserSetting(int setting_id)
    {
        using var tran = _dbContext.Database.BeginTransaction();
        try
        {
            // ExecuteSqlInterpolated sends setting_id as a parameter. Only exactly one affected
            // row commits and returns true; a missing ID rolls back and returns false.
            if (_dbContext.Database.ExecuteSqlInterpolated($"DELETE FROM UserSetting WHERE ID = {setting_id}") == 1)
            {
                tran.Commit();
                return true;
            }

            _logger.LogWarning("DeleteUser: User setting '{0}' does not exist", setting_id);
            tran.Rollback();
            return false;
        }
        catch (Exception e)
        {
            _logger.LogError("DeleteUserSetting: SQL error. {0}", e.Message);
            tran.Rollback();
            return false;
        }
    }
}
