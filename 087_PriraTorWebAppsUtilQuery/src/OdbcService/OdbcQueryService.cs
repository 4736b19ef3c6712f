/*
 * Runs queries against ODBC data sources and returns the current result set as a DataTable. Each
 * run rewrites {{...}} tokens in the query into positional ? markers. It resolves each token's
 * text through the filter context into a parameter value and binds those values in match order.
 * Both entry points accept either a raw connection string with query text or a stored data source
 * and query looked up by id. Both wait on one static semaphore, so only one ODBC query runs at a
 * time across all instances. Open, execute and read times are logged at debug level.
 */
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Diagnostics;
using System.Text.RegularExpressions;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Util.Helpers;
using PriraTor.WebApps.Util.Query.Models;
using Microsoft.Extensions.Logging;
using PriraTor.WebApps.Util.Extensions;

namespace PriraTor.WebApps.Util.Query.OdbcService
{
    public class OdbcQueryService : IOdbcQueryService
    {
        private readonly SettingsManager _settingsManager;
        private readonly IConnectionStringService _connectionStringService;
        private readonly ILogger<OdbcQueryService> _logger;
        
        // There is an issue with multiple queries using the same connection, causing batches to overlap. 
        // There is no way to know if a batch query being sent to the Odbc driver has finished, so we can't
        // queue the commands/connections. Instead, we are using this SemaphoreSlim to only allow one active
        // query at a time. 
        private static readonly SemaphoreSlim Lock = new (1);

        public OdbcQueryService(ILogger<OdbcQueryService> logger, SettingsManager settingsManager, IConnectionStringService connectionStringService)
        {
            _logger = logger;
            _settingsManager = settingsManager;
            _connectionStringService = connectionStringService;
        }
        
        /// <summary>
        /// For callers that already hold a connection string and query text; a null filterContext
        /// leaves the {{...}} tokens in the query as written and binds no parameters.
        /// </summary>
        public async Task<DataTable?> ExecuteQuery(string connectionString, string query, FilterHelper? filterContext, CancellationToken cancellationToken = default)
        {
            return await runOdbcQuery(connectionString, query, filterContext, cancellationToken);
        }
        
        private async Task<DataTable?> runOdbcQuery(string connectionString, string query, FilterHelper? filterContext, CancellationToken cancellationToken = default)
        {
            // Released in the finally below, so the early null return on cancellation also frees
            // it; the wait itself is given no token.
            await Lock.WaitAsync();
            try
            {
                _logger.LogDebug("Query to run: {0}", query);
                
                // CommandText must come from this rewritten result, not from the query argument,
                // or the tokens would reach the driver unresolved.
                var queryObject = await replacePlaceholdersWithParameters(query, filterContext);
                
                await using var connection = new OdbcConnection(connectionString);
                await using var command = connection.CreateCommand();
                command.CommandText = queryObject.Query;
                _logger.LogDebug("Attempting to execute search query: {0}", command.CommandText);
                _logger.LogDebug("Number of parameters: {0}", queryObject.Parameters.Count);
                // OdbcCommand binds ? markers by position, so parameters are added in the order
                // the tokens were matched; the GUID names never appear in the SQL text.
                foreach (var parameter in queryObject.Parameters)
                {
                    _logger.LogDebug("Adding parameter: {0}:{1}", parameter.Name, parameter.Value);
                    command.Parameters.AddWithValue(parameter.Name, parameter.Value);
                }
                
                var sw = Stopwatch.StartNew();
                
                await connection.OpenAsync(cancellationToken);
                var openTime = sw.Elapsed;
            
                // Checked once, after the open completes; returning here still releases the lock
                // through the finally.
                if (cancellationToken.IsCancellationRequested)
                    return null;

                var reader  = await command.ExecuteReaderAsync(cancellationToken);
                await using (reader)
                {
                    // Elapsed is cumulative, so each phase subtracts the earlier ones: opened at
                    // 40 ms, reader ready at 100 ms and reading done at 130 ms give 60 ms execute,
                    // 30 ms read and 130 ms total.
                    var executeTime = sw.Elapsed - openTime;
                    // Only the reader's current result set is read into the table.
                    var table = reader.ReadTable();
                
                    var readTime = sw.Elapsed - openTime - executeTime;
    
                    sw.Stop();
                    var totalTime = sw.Elapsed;
                
                    // TimeSpan.Milliseconds is the millisecond component only, so a 1.25 s phase
                    // is logged as 250.
                    _logger.LogDebug("Connection opened in {OpenTime} ms | " +
                                     "Query executed in {ExecuteTime} ms | " +
                                     "Data read in {ReadTime} ms | " +
                                     "Total time {TotalTime} ms", 
                        openTime.Milliseconds, executeTime.Milliseconds, readTime.Milliseconds, totalTime.Milliseconds);

                    return table;
                }
            }
            finally
            {
                Lock.Release();
            }
        }
        
        /// <summary>
        /// The lazy pattern takes the shortest token, so "{{A}} and {{B}}" gives two matches rather
        /// than one spanning both. When query is null, has no token, or filterContext is null, no
        /// rewrite happens and Query holds the input unchanged.
        /// </summary>
        private async Task<DataQueryReplaceResult> replacePlaceholdersWithParameters(string query, FilterHelper? filterContext)
        {
            var results = new DataQueryReplaceResult();
            
            var searchTemplatePlaceholderRegEx = "{{.+?}}";
            // Check for any search screen placeholder codes like {{Metadata}}, {{ShortcodeJavaScriptCode}}, etc
            // Check for a Search screen filter context (to be able to process the filters)
            if(query != null && Regex.IsMatch(query, searchTemplatePlaceholderRegEx) && filterContext != null) 
            {
                // Each match gets a fresh GUID name and keeps its raw token text, braces included,
                // as a provisional value that the loop below resolves.
                foreach( var match in Regex.Matches(query, searchTemplatePlaceholderRegEx) )
                {
                    // Create an odbc placeholder (?)
                    var guidName = Guid.NewGuid().ToString("N");

                    // Add argument to a collection used to submit to the database
                    results.Parameters.Add(new DataQueryReplaceResult.QueryParameter
                    {
                        Name = guidName ?? "",
                        Value = match.ToString() ?? ""
                    });

                    // Replace placeholder with database specific filter value
                    query = query.Replace(match.ToString(), "?");
                }
                
                // Replace arguments in the collection, and process any string/numeric/date/SS/Session filters
                foreach (var queryParameter in results.Parameters) {
                    var parameterObject = queryParameter;
                    // The raw token text goes to the filter context, and the result is cast to
                    // string; a non-string result makes the cast throw, while null passes through.
                    var result = await filterContext.Process(queryParameter.Value, wrap:false);
                    parameterObject.Value = (string)result;
                }
            }

            // Store the executable result
            results.Query = query;

            return results;
        }
        
        #region Resource Calls
        /// <summary>
        /// Returns null with a warning when no data source id is given, before any lookup or
        /// locking.
        /// </summary>
        public async Task<DataTable?> ExecuteQuery(Guid? dataSourceId, Guid? dataQueryId, FilterContextBuilder filterBuilder, CancellationToken cancellationToken = default)
        {
            // retrieve the connection string
            if (!dataSourceId.HasValue)
            {
                _logger.LogWarning("Data source is empty, unable to find connection string");
                return null;
            }
            // Runs before the lock is taken. It adds and then removes the passwords member on
            // filterBuilder, so the filter built below reflects the builder after that removal.
            var connectionString = await _connectionStringService.GetConnectionString(dataSourceId, filterBuilder);
            // The prefix is prepended even when the lookup returned an empty string, leaving just
            // the prefix.
            connectionString = "Provider=System.Data.Odbc;" + connectionString;
            
            var queryFilter = new FilterHelper(filterBuilder.Build());
            
            await Lock.WaitAsync();
            try
            {    
                // A null query from getDataQuery skips placeholder replacement and is set as
                // CommandText unchanged.
                var queryObject = await replacePlaceholdersWithParameters(getDataQuery(dataQueryId), queryFilter);
                
                await using var connection = new OdbcConnection(connectionString);
                await using var command = connection.CreateCommand();
                
                command.CommandText = queryObject.Query;
                _logger.LogDebug("Attempting to execute search query: {0}", command.CommandText);
                _logger.LogDebug("Number of parameters: {0}", queryObject.Parameters.Count);
                foreach (var parameter in queryObject.Parameters)
                {
                    _logger.LogDebug("Adding parameter: {0}:{1}", parameter.Name, parameter.Value);
                    command.Parameters.AddWithValue(parameter.Name, parameter.Value);
                }
                
                var sw = Stopwatch.StartNew();
                
                await connection.OpenAsync(cancellationToken);
                var openTime = sw.Elapsed;
                
                if (cancellationToken.IsCancellationRequested)
                    return null;

                var reader  = await command.ExecuteReaderAsync(cancellationToken);
                await using (reader)
                {
                    var executeTime = sw.Elapsed - openTime;
                    
                    var table = reader.ReadTable();
                    
                    var readTime = sw.Elapsed - openTime - executeTime;

                    sw.Stop();
                    var totalTime = sw.Elapsed;
                    
                    _logger.LogDebug("Connection opened in {OpenTime} ms | " +
                                     "Query executed in {ExecuteTime} ms | " +
                                     "Data read in {ReadTime} ms | " +
                                     "Total time {TotalTime} ms", 
                        openTime.Milliseconds, executeTime.Milliseconds, readTime.Milliseconds, totalTime.Milliseconds);

                    return table;
                }
            }
            finally
            {
                Lock.Release();
            }
        }
        
        /// <summary>
        /// No id gives an empty string; an id with no matching cached query gives null.
        /// </summary>
        private string getDataQuery(Guid? dataQueryId)
        {
            if (!dataQueryId.HasValue) return string.Empty;
            
            return _settingsManager.Cached.ConnectionDataQueries.FirstOrDefault(y => y.Id == dataQueryId)?.Query;
        }
        #endregion
    }
}
