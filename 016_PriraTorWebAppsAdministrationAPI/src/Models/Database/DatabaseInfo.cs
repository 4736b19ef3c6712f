/*
 * Gathers facts about one database connection and can reorganize its indexes. The connection
 * constructor stores the connection and the Azure flag, then loadDatabaseInfo branches on the
 * connection type. For a SqlConnection it reads the location, the size from sys.master_files and
 * per-index fragmentation from sys.dm_db_index_physical_stats. Any other connection is treated as
 * a SQLite file whose size is read from disk. RebuildIndexes runs one ALTER INDEX ALL ...
 * REORGANIZE statement per table, records the outcome and reloads the facts. Dispose closes and
 * disposes the connection held in _dbConnection.
 */
using System.Data.Common;
using Dapper;
using PriraTor.WebApps.Administration.Storage;
using Microsoft.Data.SqlClient;
using Serilog;

namespace PriraTor.WebApps.Administration.API.Models.Database;

public class DatabaseInfo : IDisposable
{
    private bool IsAzureMode { get; }
    public string DatabaseName { get; set; }
    public string DatabaseType { get; set; }
    public string InternalDatabaseType { get; set; }
    public string DatabaseLocation { get; set; }
    public string DatabaseSize { get; set; }
    public int IndexCount { get; set; }
    public double AverageIndexFragmentation { get; set; }
    public string IndexFragmentationLevel { get; set; }

    public bool IsRebuilding { get; set; }

    public bool RebuildSuccess { get; set; }

    public string RebuildError { get; set; }

    public List<IndexInfo> Indexes { get; set; }

    /// <summary>
    /// All queries run on this connection. RebuildIndexes replaces it when a SqlConnection is
    /// passed in.
    /// </summary>
    private DbConnection _dbConnection { get; set; }

    public string Module { get; set; }

    /// <summary>
    /// Row shape for IndexInfoQuery. Its property names match the query's column aliases, so Dapper
    /// maps each column by name.
    /// </summary>
    public class IndexInfo
    {
        public string Table { get; set; }
        public string Index { get; set; }
        public float FragmentationPercentage { get; set; }
    }

    /// <summary>
    /// Returns one row per index in the current database, with a schema-qualified table name, the
    /// index name and the average fragmentation percent.
    /// </summary>
    private string IndexInfoQuery = @"
          SELECT dbschemas.[name] + '.' + dbtables.[name] AS 'Table',
	            dbindexes.[name] AS 'Index',
	            indexstats.avg_fragmentation_in_percent as 'FragmentationPercentage'
            FROM sys.dm_db_index_physical_stats(DB_ID(), NULL, NULL, NULL, NULL) AS indexstats
            INNER JOIN sys.tables dbtables ON dbtables.[object_id] = indexstats.[object_id]
            INNER JOIN sys.schemas dbschemas ON dbtables.[schema_id] = dbschemas.[schema_id]
            INNER JOIN sys.indexes AS dbindexes ON dbindexes.[object_id] = indexstats.[object_id]
	            AND indexstats.index_id = dbindexes.index_id
            WHERE indexstats.database_id = DB_ID()";

    /// <summary>
    /// Sums the named database's file sizes. Size counts 8 KB pages, so SUM(size)*8/1024 gives
    /// whole megabytes. For example, 25600 pages give 200, returned as the text '200 MB'.
    /// </summary>
    private string DatabaseSizeQuery = @"SELECT     
            CONVERT(VARCHAR,SUM(size)*8/1024)+' MB' AS [Total disk space]  
            FROM        sys.databases   
            JOIN        sys.master_files ON sys.databases.database_id=sys.master_files.database_id  
            where sys.databases.name = @DatabaseName
            GROUP BY    sys.databases.name  
            ORDER BY    sys.databases.name ";

    /// <summary>
    /// Produces one ALTER INDEX ALL ... REORGANIZE statement per table in sys.tables, with schema
    /// and table names wrapped by QUOTENAME.
    /// </summary>
    string getRebuildIndexes = @"	SELECT 'ALTER INDEX ALL ON ' +  QUOTENAME(OBJECT_SCHEMA_NAME([object_id])) + '.' + QUOTENAME(name) +  ' REORGANIZE ' rebuildScript
            FROM sys.tables
        ";

    /// <summary>
    /// Creates an instance with no connection and loads no information.
    /// </summary>
    public DatabaseInfo()
    {
    }

    public DatabaseInfo(DbConnection DbConnection, string? sqliteName = null, string? internalDbType = null,
        string? module = null, bool isAzureMode = false)
    {
        _dbConnection = DbConnection;
        Module = module;
        // Must be set before loadDatabaseInfo runs, because GetIndexInfo and GetDatabaseSize read
        // it to skip their queries.
        IsAzureMode = isAzureMode;
        loadDatabaseInfo(sqliteName);
        InternalDatabaseType = internalDbType;
    }

    private void loadDatabaseInfo(string? sqliteName = null)
    {
        DatabaseName = _dbConnection.Database;

        if (_dbConnection is SqlConnection)
        {
            DatabaseLocation = _dbConnection.DataSource;

            DatabaseSize = GetDatabaseSize(DatabaseName);
            DatabaseType = "SQL Server";
            Indexes = GetIndexInfo();

            IndexCount = Indexes.Count();
            // With no indexes, the average and the level stay unset: their defaults on the first
            // load, their previous values on a reload.
            if (IndexCount > 0)
            {
                // The average of all fragmentation percentages is rounded to two places, then
                // banded as Low below 10, Medium below 50, and High otherwise. For example,
                // indexes at 5, 20 and 65 average 30, which is Medium.
                AverageIndexFragmentation =
                    Math.Round((double)Indexes.Average(y => y.FragmentationPercentage), 2);

                if (AverageIndexFragmentation < 10d)
                {
                    IndexFragmentationLevel = "Low";
                }
                else if (AverageIndexFragmentation < 50d)
                {
                    IndexFragmentationLevel = "Medium";
                }
                else
                {
                    IndexFragmentationLevel = "High";
                }
            }
        }
        else
        {
            // A name of 'main', compared case-insensitively, is replaced by the caller's
            // sqliteName when one is given.
            if (DatabaseName.ToLower() == "main" && sqliteName != null)
                DatabaseName = sqliteName;

            var location = _dbConnection.DataSource;

            // A data source starting with '_internal' is treated as relative to App_Data before
            // the file path is resolved.
            if (location.StartsWith("_internal")) location = $"App_Data/{location}";

            var fileInfo = new FileInfo(location);

            // Shows the full path with the current working directory replaced by '~'.
            DatabaseLocation = fileInfo.FullName.Replace(Directory.GetCurrentDirectory(), "~");

            DatabaseType = "SQLite Database";
            // The size is set only when the file exists, in megabytes to two decimals. For
            // example, 3,145,728 bytes gives '3 MB'.
            if (fileInfo.Exists)
                DatabaseSize = $"{Math.Round(fileInfo.Length / 1024.0 / 1024.0, 2)} MB";
        }
    }


    private List<IndexInfo> GetIndexInfo()
    {
        // In Azure mode the index query is not run; the empty list makes IndexCount 0.
        if (IsAzureMode)
            return Enumerable.Empty<IndexInfo>().ToList();

        try
        {
            return _dbConnection.Query<IndexInfo>(IndexInfoQuery).ToList();
        }
        catch (Exception exception)
        {
            // A failed query also yields an empty list instead of throwing to the caller.
            return Enumerable.Empty<IndexInfo>().ToList();
        }
    }

    private string GetDatabaseSize(string databaseName)
    {
        if (IsAzureMode)
        {
            return "Unable to query database size";
        }

        try
        {
            // FirstOrDefault returns null when no database matches the name. A failed query gives
            // the fixed message below instead.
            return _dbConnection.Query<string>(DatabaseSizeQuery, new { DatabaseName = databaseName }).FirstOrDefault();
        }
        catch (Exception exception)
        {
            return "Unable to query database size";
        }
    }

    /// <summary>
    /// Acts only on a SQL Server connection; for any other connection type it does nothing. A
    /// passed sqlConnection replaces the stored connection first, so the reload and Dispose use it.
    /// </summary>
    public async Task RebuildIndexes(ILogger? logger = null, SqlConnection? sqlConnection = null)
    {
        if (sqlConnection != null)
        {
            _dbConnection = sqlConnection;
        }

        if (_dbConnection != null && _dbConnection is SqlConnection)
        {
            var rs = _dbConnection.Query<string>(getRebuildIndexes).ToList();

            // Only the last failing script's exception is kept. Every remaining script still runs
            // after a failure.
            Exception? RebuildError = null;

            foreach (var indexScript in rs)
            {
                logger?.Information($"Rebuilding Index: {indexScript}");

                try
                {
                    // Each reorganize statement gets a 1200-second command timeout.
                    await _dbConnection.ExecuteAsync(indexScript, commandTimeout: 1200);
                }
                catch (Exception ex)
                {
                    RebuildError = ex;
                    logger?.Error(ex, $"Error occured when rebuilding index with script \"{indexScript}\"");
                }
            }

            // The local variable shadows the property, so the message is stored through
            // this.RebuildError. RebuildSuccess is set only when no script failed.
            if (RebuildError != null)
                this.RebuildError = RebuildError.Message;
            else
                RebuildSuccess = true;

            // Reloads the size and fragmentation figures so they reflect the state after the
            // reorganize.
            loadDatabaseInfo();
        }
    }


    public void Dispose()
    {
        // An exception from Close is swallowed so the dispose call below is still reached.
        try
        {
            _dbConnection.Close();
        }
        catch
        {
            // ignored
        }

        _dbConnection?.Dispose();
    }
}
