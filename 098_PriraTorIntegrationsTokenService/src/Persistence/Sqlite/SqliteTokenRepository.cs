/*
 * Keeps token records and their change history in a SQLite file through Dapper, over one
 * connection opened in the constructor. Construction creates the Tokens and TokensLog tables if
 * they are absent, so the object is usable as soon as it exists. Each upsert stamps a new time and
 * row version, then writes the current row and a log row naming the caller in one transaction.
 * Deletes also touch both tables atomically. The connection stays open until Dispose.
 */
using Dapper;
using PriraTor.Integrations.TokenServices.Persistence.Models;
using Microsoft.Extensions.Logging;
using Microsoft.Data.Sqlite;

namespace PriraTor.Integrations.TokenServices.Persistence.Sqlite
{
  public class SqliteTokenRepository : IDisposable, ITokenRepository
  {
    private readonly ILogger _logger;
    /// <summary>
    /// One connection shared by every method; it is opened once and closed only by Dispose.
    /// </summary>
    private readonly SqliteConnection _connection;
    private bool _isDisposed;

    public SqliteTokenRepository(ILogger logger, string database_path)
    {
      _logger = logger;

      // SqlMapper is process-wide, so this handler applies to every Dapper call in the process,
      // and each new repository registers it again.
      SqlMapper.AddTypeHandler(new DateTimeOffsetTypeHandler());

      // ReadWriteCreate lets SQLite create the database file when the path does not exist yet.
      var connectionString = new SqliteConnectionStringBuilder()
      {
        DataSource = database_path,
        Mode = SqliteOpenMode.ReadWriteCreate
      };

      _connection = new SqliteConnection(connectionString.ConnectionString);
      _logger.LogInformation("Opening Sqlite connection: {ConnectionString}", connectionString.ConnectionString);
      _connection.Open();
      SetupTables();
    }

    /// <summary>
    /// Runs both CREATE TABLE IF NOT EXISTS statements in one transaction, so reopening an existing
    /// database keeps its data.
    /// </summary>
    private void SetupTables()
    {
      // Id is the primary key and compares case-insensitively, so "Abc" and "abc" name the same
      // token in lookups and in the upsert conflict check.
      string createTokensCommandText = """
        CREATE TABLE IF NOT EXISTS Tokens ( 
          Id text NOT NULL COLLATE NOCASE PRIMARY KEY,  
          IntegrationId text NOT NULL,
          TokenData text,
          LastUpdated text NOT NULL,
          RowVersion text NOT NULL,
          SchemaVersion integer NOT NULL
        );
        """;

      // No key here, so one id gathers a row for each write; NOCASE makes log queries and deletes
      // match ids the way Tokens does.
      string createTokensLogCommandText = """
        CREATE TABLE IF NOT EXISTS TokensLog ( 
          Id text NOT NULL COLLATE NOCASE,
          IntegrationId text NOT NULL,
          DateTime text NOT NULL,
          ComputerName text NOT NULL,
          ApplicationName text NOT NULL,
          ProcessId integer NOT NULL,
          UserName text NOT NULL,
          TokenData text,
          RowVersion text NOT NULL,
          SchemaVersion integer NOT NULL
        );
        """;

      using var transaction = _connection.BeginTransaction();
      _logger.LogDebug("Executing command: {Command}", createTokensCommandText);
      _ = _connection.Execute(createTokensCommandText, transaction: transaction);

      _logger.LogDebug("Executing command: {Command}", createTokensLogCommandText);
      _connection.Execute(createTokensLogCommandText, transaction: transaction);

      transaction.Commit();
    }


    public Task<TokenRecord?> GetByIdAsync(string id, CancellationToken cancellation_token)
    {
      const string commandText = """
        SELECT * FROM Tokens 
        WHERE Id = @Id;
        """;

      _logger.LogDebug("Executing query: {Command}", commandText);
      // Gives null when no row matches; the primary key means at most one row can match.
      return _connection.QuerySingleOrDefaultAsync<TokenRecord?>(new CommandDefinition(commandText, new { Id = id },
        flags: CommandFlags.NoCache,
        cancellationToken: cancellation_token));
    }

    public Task<IEnumerable<TokenRecord>> ListAsync(CancellationToken cancellation_token)
    {
      const string commandText = """
        SELECT * FROM Tokens;
        """;

      _logger.LogDebug("Executing query: {Command}", commandText);
      // Buffered loads every row into memory before the task completes.
      return _connection.QueryAsync<TokenRecord>(new CommandDefinition(commandText,
        flags: CommandFlags.NoCache | CommandFlags.Buffered,
        cancellationToken: cancellation_token));
    }

    public async Task<TokenRecord> UpdateOrInsertAsync(TokenRecord record, ConsumerIdentity identity, CancellationToken cancellation_token)
    {
      // Caller values for LastUpdated and RowVersion are replaced: each write gets the current
      // local time and a new GUID, and the returned record carries both.
      record = record with
      {
        LastUpdated = DateTimeOffset.Now,
        RowVersion = Guid.NewGuid().ToString()
      };

      // Upsert on Id: a new id inserts a row, and an existing one, matched case-insensitively, has
      // every other column overwritten.
      const string commandText = """
        INSERT INTO Tokens (Id, IntegrationId, TokenData, LastUpdated, RowVersion, SchemaVersion) 
        Values (@Id, @IntegrationId, @TokenData, @LastUpdated, @RowVersion, @SchemaVersion)
        ON CONFLICT (Id) DO UPDATE
        SET IntegrationId = @IntegrationId, TokenData = @TokenData, LastUpdated = @LastUpdated, RowVersion = @RowVersion, SchemaVersion = @SchemaVersion;
        """;

      // Built from the stamped record, so the log row repeats its time, data and row version and
      // adds who made the change. Example: two upserts of id "a" leave one Tokens row and two
      // TokensLog rows with different RowVersions.
      var logEntry = new TokenLogEntry
      {
        ApplicationName = identity.ApplicationName,
        ComputerName = identity.ComputerName,
        IntegrationId = record.IntegrationId,
        DateTime = record.LastUpdated,
        Id = record.Id,
        ProcessId = identity.ProcessId,
        RowVersion = record.RowVersion,
        SchemaVersion = record.SchemaVersion,
        TokenData = record.TokenData,
        UserName = identity.UserName,
      };

      const string logCommandText = """
        INSERT INTO TokensLog (Id, IntegrationId, DateTime, ComputerName, ApplicationName, ProcessId, UserName, TokenData, RowVersion, SchemaVersion) 
        Values (@Id, @IntegrationId, @DateTime, @ComputerName, @ApplicationName, @ProcessId, @UserName, @TokenData, @RowVersion, @SchemaVersion)
        """;

      // Both inserts share this transaction. If either fails or is cancelled, disposing it without
      // Commit rolls back, so no token change is stored without its log row.
      using var transaction = _connection.BeginTransaction();
      _logger.LogDebug("Executing command: {Command}", commandText);
      _ = await _connection.ExecuteAsync(new CommandDefinition(commandText, record, transaction: transaction,
        cancellationToken: cancellation_token,
        flags: CommandFlags.NoCache)).ConfigureAwait(false);

      _logger.LogDebug("Executing command: {Command}", logCommandText);
      _ = await _connection.ExecuteAsync(new CommandDefinition(logCommandText, logEntry, transaction: transaction,
        cancellationToken: cancellation_token, flags: CommandFlags.NoCache)).ConfigureAwait(false);

      transaction.Commit();

      return record;
    }

    public Task<IEnumerable<TokenLogEntry>> GetTokenLogEntriesAsync(string id, CancellationToken cancellation_token)
    {
      const string commandText = """
        SELECT * FROM TokensLog 
        WHERE Id = @Id;
        """;

      _logger.LogDebug("Executing query: {Command}", commandText);
      return _connection.QueryAsync<TokenLogEntry>(new CommandDefinition(commandText, new { Id = id },
        flags: CommandFlags.NoCache | CommandFlags.Buffered,
        cancellationToken: cancellation_token));
    }

    public async Task DeleteAsync(string id, CancellationToken cancellation_token)
    {
      // Removes the token and its whole history together; an unknown id deletes nothing and raises
      // no error.
      using var transaction = _connection.BeginTransaction();

      await ExecuteAsyncWithLogging("DELETE FROM Tokens WHERE Id = @Id;", cancellation_token, new { Id = id }, transaction);
      await ExecuteAsyncWithLogging("DELETE FROM TokensLog WHERE Id = @Id;", cancellation_token, new { Id = id }, transaction);

      transaction.Commit();
    }

    public async Task DeleteTokenLogsBeforeDateAsync(DateTimeOffset before_date, CancellationToken cancellation_token)
    {
      using var transaction = _connection.BeginTransaction();

      // Prunes history only; current Tokens rows are kept whatever their age.
      await ExecuteAsyncWithLogging("DELETE FROM TokensLog WHERE DateTime < @BeforeDate;", cancellation_token, new { BeforeDate = before_date }, transaction);

      transaction.Commit();
    }

    /// <summary>
    /// Helper for the delete methods: logs the SQL at debug level and runs it with caching off,
    /// inside the given transaction when one is passed.
    /// </summary>
    private Task ExecuteAsyncWithLogging(string command_text, CancellationToken cancellation_token, object parameters, SqliteTransaction? transaction = null)
    {
      _logger.LogDebug("Executing query: {Command}", command_text);
      return _connection.ExecuteAsync(new CommandDefinition(command_text, parameters, transaction: transaction,
        flags: CommandFlags.NoCache,
        cancellationToken: cancellation_token));
    }

    /// <summary>
    /// Closes the connection only when disposing is true; the flag makes repeated calls do nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (!_isDisposed)
      {
        if (disposing)
        {
          _connection.Dispose();
        }

        _isDisposed = true;
      }
    }

    /// <summary>
    /// Explicit implementation, so Dispose can be reached only through an IDisposable reference or
    /// a using statement.
    /// </summary>
    void IDisposable.Dispose()
    {
      // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
      Dispose(disposing: true);
      GC.SuppressFinalize(this);
    }
  }
}
