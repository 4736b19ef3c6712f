/*
 * Creates a nonclustered index on HistoryEvents.Timestamp, covering StoredFileDtoId, as a Quartz
 * job that opens its own SQL connection from configuration. It needs the HistoryEvents table to
 * exist, so it runs after migrations.
 */
using System;
using System.Threading.Tasks;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Quartz;

namespace PriraTor.WebApps.FileManagement.Database;

public class SqlServerFilesDeferredBootstrap : IJob
{
    private readonly ILogger<SqlServerFilesDeferredBootstrap> _logger;
    private readonly IConfiguration _configuration;

    public SqlServerFilesDeferredBootstrap(IConfiguration configuration, ILogger<SqlServerFilesDeferredBootstrap> logger)
    {
        _configuration = configuration;
        _logger = logger;
    }

    private async Task createIndices()
    {
        var filesProvider = _configuration["apps:indexing:files:db:provider"];
        // Any other provider value, including a missing setting, turns the job into a no-op.
        if (filesProvider != "sqlServer")
            return;

        var sqlConnectionString = _configuration["apps:indexing:files:db:sqlServer:connectionString"];
        using var conn = new SqlConnection(sqlConnectionString);
        await conn.OpenAsync();
        _logger.LogDebug("Ensuring indexes are created");
        // The existence check makes reruns harmless, and the 600-second timeout leaves room to
        // build the index on a large table.
        await conn.ExecuteAsync(@"
            BEGIN
                    IF NOT EXISTS(SELECT *
                                FROM sys.indexes
                                WHERE object_id = OBJECT_ID(N'[dbo].[HistoryEvents]') AND name = 'idx_historyevents_timeStamp')
                CREATE NONCLUSTERED INDEX [idx_historyevents_timeStamp] ON [dbo].[HistoryEvents] ([Timestamp]) INCLUDE ([StoredFileDtoId])
            END", commandTimeout: 600);
    }

    /// <summary>
    /// The job context is unused, and every run repeats the same check.
    /// </summary>
    public async Task Execute(IJobExecutionContext context)
    {
        await createIndices();
    }
}
