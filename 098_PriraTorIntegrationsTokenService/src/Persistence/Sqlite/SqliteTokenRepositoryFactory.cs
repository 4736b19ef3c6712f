/*
 * Builds SqliteTokenRepository instances that share one logger and database path. Each Create
 * opens a new connection and sets up the tables, and the caller must dispose what it gets.
 */
using Microsoft.Extensions.Logging;

namespace PriraTor.Integrations.TokenServices.Persistence.Sqlite
{
  public class SqliteTokenRepositoryFactory : ITokenRepositoryFactory
  {
    private readonly ILogger _logger;
    private readonly string _databasePath;

    public SqliteTokenRepositoryFactory(ILogger logger, string database_path)
    {
      _logger = logger;
      _databasePath = database_path;
    }

    ITokenRepository ITokenRepositoryFactory.Create()
    {
      return Create();
    }

    public SqliteTokenRepository Create()
    {
      return new SqliteTokenRepository(_logger, _databasePath);
    }
  }
}
