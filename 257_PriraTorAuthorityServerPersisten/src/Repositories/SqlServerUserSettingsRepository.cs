/*
 * Stores per-user named settings. Reads run as LINQ queries on the context's UserSettings and are
 * mapped through UserSettingMapper.Map. Inserts and updates run through Dapper on the context's
 * own connection, and deletes use ExecuteSqlInterpolated, each inside a transaction begun on the
 * context. SetUserSetting and UpdateUserSetting first check whether the row exists and hand off to
 * each other, so either one acts as an upsert. After each write the row is read back, and write
 * errors are logged and rolled back instead of being thrown.
 */
using Dapper;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Persistence.SqlServer.Mappers;
using PriraTor.AuthorityServer.Users.Database;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Logging;
using Microsoft.EntityFrameworkCore;
using System.Data;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Repositories
{
  public class SqlServerUserSettingsRepository : IUserSettingsRepository
  {
    private readonly ILogger _logger;
    private readonly ApplicationDbContext _dbContext;

    public SqlServerUserSettingsRepository(ApplicationDbContext db_context, ILogger<SqlServerUserSettingsRepository> logger)
    {
      _logger = logger;
      _dbContext = db_context;
    }

    /// <summary>
    /// Opens the context's connection when it is not already open, so Dapper runs on the same
    /// connection that the context's transaction uses; the cast fails unless the provider gives a
    /// SqlConnection.
    /// </summary>
    private SqlConnection Connection
    {
      get
      {
        var connection = _dbContext.Database.GetDbConnection();

        if (connection.State != ConnectionState.Open)
        {
          _dbContext.Database.OpenConnection();
        }

        return (SqlConnection)connection;
      }
    }

    public IList<UserSetting> GetUserSettings(string username)
    {
      // AsEnumerable runs the filtered query first and applies Map in memory; a user with no
      // settings gets an empty array.
      return _dbContext.UserSettings.Where(u => u.Username == username).AsEnumerable().Select(UserSettingMapper.Map).ToArray();
    }

    public UserSetting GetUserSetting(string username, string setting_name)
    {
      var user = _dbContext.UserSettings.FirstOrDefault(u => u.Username == username && u.Name == setting_name);

      // Returns null when no row matches both the username and the name.
      return user != null ? UserSettingMapper.Map(user) : null;
    }

    /// <summary>
    /// Writes the same value under every name, one upsert at a time, and returns true even if some
    /// writes failed or the list is empty.
    /// </summary>
    public bool SetUserSettings(string username, List<string> names, string setting_value)
    {
      foreach (var name in names)
      {
        SetUserSetting(username, name, setting_value);
      }

      return true;
    }

    public UserSetting SetUserSetting(string username, string setting_name, string setting_value)
    {
      if (GetUserSetting(username, setting_name) != null)
      {
        return UpdateUserSetting(username, setting_name, setting_value);
      }

      using (var transaction = _dbContext.Database.BeginTransaction())
      {
        try
        {
          // The underlying transaction has to be passed because SqlClient rejects a command on a
          // connection that has a pending local transaction unless the command is enlisted in it.
          Connection.Execute("INSERT INTO UserSetting (Username, Name, Value) VALUES (@Username, @Name, @Value)",
            new { Username = username, Name = setting_name, Value = setting_value }, transaction.GetDbTransaction());
          transaction.Commit();
        }
        catch (Exception ex)
        {
          _logger.LogError("AddUserSetting: SQL error. {0}", ex.Message);
          transaction.Rollback();
        }
      }

      // Reads the row back so the caller sees what was stored; if the insert was rolled back, this
      // returns null.
      return GetUserSetting(username, setting_name);
    }

    private UserSetting UpdateUserSetting(string username, string setting_name, string setting_value)
    {
      if (GetUserSetting(username, setting_name) == null)
      {
        return SetUserSetting(username, setting_name, setting_value);
      }

      using (var transaction = _dbContext.Database.BeginTransaction())
      {
        try
        {
          // Updates every row for this username and name, not only the first row that
          // GetUserSetting found.
          Connection.Execute("UPDATE UserSetting SET Value = @Value WHERE Username = @Username AND Name = @Name",
            new { Username = username, Name = setting_name, Value = setting_value }, transaction.GetDbTransaction());
          transaction.Commit();
        }
        catch (Exception ex)
        {
          _logger.LogError("UpdateUserSetting: SQL error. {0}", ex.Message);
          transaction.Rollback();
        }
      }

      return GetUserSetting(username, setting_name);
    }

    public bool DeleteUserSetting(int setting_id)
    {
      using (var transaction = _dbContext.Database.BeginTransaction())
      {
        try
        {
          // The interpolated id is sent as a SQL parameter, and the result is the number of
          // affected rows.
          int result = _dbContext.Database.ExecuteSqlInterpolated($"DELETE FROM UserSetting WHERE Id = {setting_id}");

          // The delete is committed only when exactly one row was removed, so deleting a missing
          // id changes nothing.
          if (result == 1)
          {
            transaction.Commit();
            return true;
          }

          _logger.LogWarning("DeleteUser: User setting '{0}' does not exist", setting_id);
          transaction.Rollback();

          return false;
        }
        catch (Exception ex)
        {
          _logger.LogError("DeleteUserSetting: SQL error. {0}", ex.Message);
          transaction.Rollback();
          return false;
        }
      }
    }

  }
}
