/*
 * Rebuilds the indexes of the single database entry supplied by the caller. It looks up that
 * entry's provider in configuration. For SQL Server style providers, it hands a new SqlClient
 * connection and the logger to the entry's RebuildIndexes and then disposes the entry. The same
 * entry object is returned on every path.
 */
using PriraTor.WebApps.Administration.API.Models.Database;
using MediatR;
using Microsoft.Extensions.Configuration;
using Serilog;
using Microsoft.Data.SqlClient;

namespace PriraTor.WebApps.Administration.API.Requests.Database.Handler;

public class RebuildDatabaseIndexesHandler : IRequestHandler<RebuildDatabaseIndexesRequest, DatabaseInfo>
{
    private readonly ILogger _logger = Log.ForContext<RebuildDatabaseIndexesHandler>();
    private IConfiguration _configuration { get; set; }

    public RebuildDatabaseIndexesHandler(IConfiguration configuration)
    {
        _configuration = configuration;
    }

    public async Task<DatabaseInfo> Handle(RebuildDatabaseIndexesRequest request,
        CancellationToken cancellationToken)
    {
        var database = request.DatabaseToRebuild;

        //
        // Indexing Projections
        //
        var dbProvider = _configuration[$"apps:{database.Module}:{database.InternalDatabaseType}:provider"];
        // The key is built from the entry itself: Module "indexing" with InternalDatabaseType
        // "read" reads apps:indexing:read:provider. Only "sqlServer" and "sqlSchema" do any work.
        if (dbProvider == "sqlServer")
        {
            _logger.Information($"Rebuilding indexes on database: {request.DatabaseToRebuild.DatabaseName}");
            string projectionsConnString = _configuration[$"apps:{database.Module}:{database.InternalDatabaseType}:sqlServer:connectionString"];
            // If RebuildIndexes throws, the exception propagates and the Dispose below is skipped.
            await database.RebuildIndexes(_logger, new Microsoft.Data.SqlClient.SqlConnection(projectionsConnString));
       
            database.Dispose();

        } else if (dbProvider == "sqlSchema")
        {
            _logger.Information($"Rebuilding indexes on database: {request.DatabaseToRebuild.DatabaseName}");
            string projectionsConnString = _configuration[$"apps:{database.Module}:{database.InternalDatabaseType}:sqlSchema:connectionString"];
            await database.RebuildIndexes(_logger, new Microsoft.Data.SqlClient.SqlConnection(projectionsConnString));

            database.Dispose();
        }


        // Logged on every path, including SQLite or a missing provider, where nothing was rebuilt.
        _logger.Information($"Finished Rebuilding indexes on database: {request.DatabaseToRebuild.DatabaseName}");
        return database;
    }
}
