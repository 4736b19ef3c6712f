/*
 * Runs a stored data query, looked up by id in the cached settings, and returns its rows as a
 * DataTable. ExecuteQuery builds one filter helper and then picks one of three paths from the
 * settings: a remote call to the authority server, a local SQLite database, or ODBC. Each path
 * first turns every {{...}} placeholder in the query text into a parameter whose value the filter
 * helper resolves. The filter values therefore reach the database as parameters rather than inside
 * the SQL text. The marker written into the query for each parameter depends on the same settings
 * that choose the path.
 */
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Diagnostics;
using System.Text.RegularExpressions;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Integrations.AuthorityServer;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Util.Query.Models;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Util.Query.AuthorityService;

public class AuthorityQueryService : IAuthorityQueryService
{
    private readonly IAuthorityServerService _authorityServerService;
    private readonly ILogger<AuthorityQueryService> _logger;
    private readonly SettingsManager _settingsManager;

    public AuthorityQueryService(ILogger<AuthorityQueryService> logger, SettingsManager settingsManager,
        IAuthorityServerService authorityServerService)
    {
        _logger = logger;
        _settingsManager = settingsManager;
        _authorityServerService = authorityServerService;
    }

    public async Task<DataTable> ExecuteQuery(Guid? dataQueryId, FilterContextBuilder filterBuilder,
        CancellationToken cancellationToken = default)
    {
        var filterHelper = new FilterHelper(filterBuilder.Build(), null);

        // Remote mode is checked before SQLite, so when both flags are set the query goes to the
        // remote path.
        if (_settingsManager.Cached.AuthorityServerSettings.RemoteAuthorityMode)
            return await runAuthorityLookupRemote(dataQueryId, filterHelper, cancellationToken);

        if (_settingsManager.Cached.AuthorityServerSettings.UseSqliteDatabases)
            return await runAuthorityLookupAndReturnValuesAsTableSqlite(dataQueryId, filterHelper, cancellationToken);

        return await runAuthorityLookupAndReturnValuesAsTable(dataQueryId, filterHelper, cancellationToken);
    }

    private async Task<DataTable> runAuthorityLookupAndReturnValuesAsTableSqlite(Guid? dataQueryId,
        FilterHelper filterContext, CancellationToken cancellationToken)
    {
        // Find which query to run
        var query = getDataQuery(dataQueryId);

        _logger.LogDebug("Query to run: {0}", query);

        // Create and identify connection
        var replaceTask = await replacePlaceholdersWithParameters(query, filterContext);
        // The table names come from the rewritten query, and the first one decides which SQLite
        // connection string is used.
        var tables = await _authorityServerService.GetLikelyTables(replaceTask.Query);

        if (!tables.Any())
            throw new KeyNotFoundException("Unable to find Authority Server Table");

        var connectionString = await _authorityServerService.GetSqliteConnectionString(tables.First());
        // The connection and command are disposed when the method ends, which is after ReadTable
        // has run on the reader.
        await using var connection = new SqliteConnection(connectionString);
        await using var command = connection.CreateCommand();

        command.CommandText = replaceTask.Query;

        _logger.LogDebug("Attempting to execute search query: {0}", command.CommandText);
        _logger.LogDebug("Number of parameters: {0}", replaceTask.Parameters.Count);

        foreach (var parameter in replaceTask.Parameters)
        {
            _logger.LogDebug("Adding parameter: {0}:{1}", parameter.Name, parameter.Value);
            // Each name is the guid behind one @ marker in the command text, so SQLite binds the
            // value by name.
            command.Parameters.AddWithValue(parameter.Name, parameter.Value);
        }

        var sw = new Stopwatch();

        _logger.LogTrace("Opening connection");
        sw.Start();
        await connection.OpenAsync(cancellationToken);
        sw.Stop();
        _logger.LogDebug("Connection opened. Took {elapsed}", sw.Elapsed);

        // Restart clears the elapsed time, so the next log entry covers only running the query and
        // not opening the connection.
        sw.Restart();

        _logger.LogTrace("Submitting query to connection");
        var reader = await command.ExecuteReaderAsync(cancellationToken);
        sw.Stop();

        _logger.LogDebug("Query completed. Took {elapsed}", sw.Elapsed);
        return reader.ReadTable();
    }

    // Odbc queries
    private async Task<DataTable> runAuthorityLookupAndReturnValuesAsTable(Guid? dataQueryId,
        FilterHelper? filterContext, CancellationToken cancellationToken)
    {
        // Find which query to run
        var query = getDataQuery(dataQueryId);

        _logger.LogDebug("Query to run: {0}", query);

        // Create and identify connection
        var replaceTask = await replacePlaceholdersWithParameters(query, filterContext);
        var tables = await _authorityServerService.GetLikelyTables(replaceTask.Query);
        // ODBC binds ? markers by position, so the parameters must be added in the order their
        // placeholders were matched. The guid names play no part in that binding.
        await using var connection =
            new OdbcConnection(_authorityServerService.GetConnectionString(tables.First().TableName));
        await using var command = connection.CreateCommand();

        command.CommandText = replaceTask.Query;

        _logger.LogDebug("Attempting to execute search query: {0}", command.CommandText);
        _logger.LogDebug("Number of parameters: {0}", replaceTask.Parameters.Count);

        foreach (var parameter in replaceTask.Parameters)
        {
            _logger.LogDebug("Adding parameter: {0}:{1}", parameter.Name, parameter.Value);
            command.Parameters.AddWithValue(parameter.Name, parameter.Value);
        }

        var sw = new Stopwatch();

        sw.Start();
        _logger.LogTrace("Opening connection");
        await connection.OpenAsync(cancellationToken);
        sw.Stop();
        _logger.LogDebug("Connection opened. Took {elapsed}", sw.Elapsed);

        sw.Restart();

        _logger.LogTrace("Submitting query to connection");
        await using var reader = await command.ExecuteReaderAsync(cancellationToken);
        sw.Stop();
        _logger.LogDebug("Query completed. Took {elapsed}", sw.Elapsed);
        return reader.ReadTable();
    }

    // Rest query
    private async Task<DataTable> runAuthorityLookupRemote(Guid? dataQueryId, FilterHelper? filterContext,
        CancellationToken cancellationToken)
    {
        // Find which query to run
        var query = getDataQuery(dataQueryId);

        _logger.LogDebug("Query to run: {0}", query);
        var replaceTask = await replacePlaceholdersWithParameters(query, filterContext);

        // The remote service takes plain string name/value pairs, and each name is the guid behind
        // an @ marker in the query.
        var parameters = replaceTask.Parameters.Select(y => new KeyValuePair<string, string>(y.Name, y.Value))
            .ToList();

        return
            await _authorityServerService.RemoteQueryUnsureTableName(replaceTask.Query, parameters);
    }

    /// <summary>
    /// Returns the marker for one parameter. SQLite and remote mode bind by name, so they get "@"
    /// plus the guid. ODBC binds by position, so it gets a bare "?".
    /// </summary>
    private string getProviderSpecificFilterValue(string guid)
    {
        if (_settingsManager.Cached.AuthorityServerSettings.UseSqliteDatabases ||
            _settingsManager.Cached.AuthorityServerSettings.RemoteAuthorityMode) return "@" + guid;

        return "?";
    }

    /// <summary>
    /// For example, under SQLite "SELECT * FROM t WHERE a = {{x}}" becomes "... a = @&lt;guid&gt;".
    /// Its one parameter has Name &lt;guid&gt; and a Value that starts as "{{x}}" and is then
    /// replaced by what the filter helper returns for that text. If the query is null, has no
    /// match, or there is no filter helper, the query comes back unchanged with no parameters.
    /// </summary>
    private async Task<DataQueryReplaceResult> replacePlaceholdersWithParameters(string query,
        FilterHelper? filterContext)
    {
        var results = new DataQueryReplaceResult();

        // The match is lazy, so "{{a}} and {{b}}" gives two matches instead of one spanning both.
        var regex = @"{{.+?}}";
        if (query != null && Regex.IsMatch(query, regex) && filterContext != null)
        {
            var matchResults = Regex.Matches(query, regex);

            foreach (var x in matchResults)
            {
                var guid = Guid.NewGuid().ToString("N");
                results.Parameters.Add(new DataQueryReplaceResult.QueryParameter
                {
                    Name = guid ?? "",
                    Value = x.ToString()
                });

                // replace in query too, and escape if required based on provider
                query = query.Replace(x.ToString(), getProviderSpecificFilterValue(guid));
            }

            // Values are resolved only after every marker has been written. Process must return a
            // string, or the cast throws.
            foreach (var keyValuePair in results.Parameters)
            {
                var s = await filterContext.Process(keyValuePair.Value);
                keyValuePair.Value = (string)s;
            }
        }

        results.Query = query;

        return results;
    }

    /// <summary>
    /// Returns an empty string when no id is given and null when the id matches no cached query.
    /// </summary>
    private string? getDataQuery(Guid? dataQueryId)
    {
        if (!dataQueryId.HasValue) return string.Empty;

        var query =
            _settingsManager.Cached.ConnectionDataQueries.FirstOrDefault(y => dataQueryId == y.Id)?.Query;

        return query;
    }
}
