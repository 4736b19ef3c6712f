/*
 * Runs queries against SQL Server through SqlClient and returns the current result set as a
 * DataTable. Tokens of the form {{...}} are rewritten into named @ parameters whose values come
 * from resolving the token text through a filter context. Filter output therefore reaches the
 * server as parameter values rather than query text. Queries arrive either as a connection string
 * plus query text or as a stored data source and stored query looked up by id. No lock is shared
 * between calls, so queries can run concurrently.
 */
using System.Data;
using System.Diagnostics;
using System.Text.RegularExpressions;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using PriraTor.WebApps.Administration.Infrastructure.Models.Settings;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Util.Helpers;
using PriraTor.WebApps.Util.Query.Models;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Logging;
using PriraTor.WebApps.Util.Extensions;

namespace PriraTor.WebApps.Util.Query.SqlService
{
    // Inside PriraTor.WebApps.Util, "Enumerable" would name 086's PriraTor.WebApps.Util.Enumerable
    // namespace; this alias points it back at System.Linq.Enumerable for Enumerable.Empty below.
    using Enumerable = System.Linq.Enumerable;

    public class SqlQueryService : ISqlQueryService
    {
        private readonly SettingsManager _settingsManager;
        private readonly IConnectionStringService _connectionStringService;
        private readonly ILogger<SqlQueryService> _logger;

        public SqlQueryService(ILogger<SqlQueryService> logger, SettingsManager settingsManager, IConnectionStringService connectionStringService)
        {
            _logger = logger;
            _settingsManager = settingsManager;
            _connectionStringService = connectionStringService;
        }
        
        /// <summary>
        /// A null filterContext leaves the {{...}} tokens in the query text unchanged and adds no
        /// parameters.
        /// </summary>
        public async Task<DataTable?> ExecuteQuery(string connectionString, string query, FilterHelper? filterContext, CancellationToken cancellationToken = default)
        {
            return await runSqlQuery(connectionString, query, filterContext, cancellationToken);
        }
        

        private async Task<DataTable?> runSqlQuery(string connectionString, string query, FilterHelper? filterContext, CancellationToken cancellationToken)
        {
            // Created first but opened only after the command and its parameters are prepared;
            // await using disposes it on every exit, including the cancelled return.
            await using var connection = new SqlConnection(connectionString);
            _logger.LogDebug("Query to run: {0}", query);

            var queryObject = await replacePlaceholdersWithParameters(query, filterContext);
            await using var command = connection.CreateCommand();
            command.CommandText = queryObject.Query;
            _logger.LogDebug("Attempting to execute search query: {0}", command.CommandText);
            _logger.LogDebug("Number of parameters: {0}", queryObject.Parameters.Count);
            // Each parameter is added under its bare GUID name, while the command text refers to
            // it with the @ prefix from getProviderSpecificFilterValue.
            foreach (var parameter in queryObject.Parameters)
            {
                _logger.LogDebug("Adding parameter: {0}:{1}", parameter.Name, parameter.Value);
                command.Parameters.AddWithValue(parameter.Name, parameter.Value);
            }
            
            var sw = Stopwatch.StartNew();
            
            await connection.OpenAsync(cancellationToken);
            var openTime = sw.Elapsed;
            
            // Checked once, after the open completes; cancellation after this point is left to
            // ExecuteReaderAsync, which receives the same token.
            if (cancellationToken.IsCancellationRequested)
                return null;

            var reader  = await command.ExecuteReaderAsync(cancellationToken);
            await using (reader)
            {
                // Same cumulative arithmetic as the other paths: opened at 25 ms, reader ready at
                // 75 ms and reading done at 90 ms give 50 ms execute, 15 ms read and 90 ms total.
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
        
        private static string getProviderSpecificFilterValue(string guid)
        {
            return $"@{guid}";
        }
        
        private async Task<DataQueryReplaceResult> replacePlaceholdersWithParameters(string query, FilterHelper? filterContext)
        {
            var results = new DataQueryReplaceResult();
            
            var searchTemplatePlaceholderRegEx = "{{.+?}}";
            
            if(query != null && Regex.IsMatch(query, searchTemplatePlaceholderRegEx) && filterContext != null) 
            {
                // Replace swaps every occurrence of the matched token's text in the query, not
                // only the one at this match's position.
                foreach( var match in Regex.Matches(query, searchTemplatePlaceholderRegEx) )
                {
                    // Create a unique parameter name
                    var guidName = Guid.NewGuid().ToString("N");

                    // Add argument to a collection used to submit to the database
                    results.Parameters.Add(new DataQueryReplaceResult.QueryParameter
                    {
                        Name = guidName ?? "",
                        Value = match.ToString() ?? ""
                    });

                    // Replace placeholder with database specific filter value
                    query = query.Replace(match.ToString(), getProviderSpecificFilterValue(guidName));
                }
                
                // Replace arguments in the collection, and process any string/numeric/date/SS/Session filters
                foreach (var queryParameter in results.Parameters) {
                    var parameterObject = queryParameter;
                    // The cast requires the filter to return a string or null; any other type
                    // makes it throw.
                    var result = await filterContext.Process(queryParameter.Value, wrap:false);
                    parameterObject.Value = (string)result;
                }
            }

            // Store the executable result
            results.Query = query;

            return results;
        }

        #region Query Placeholder Helpers

        /// <summary>
        /// Returns no placeholders when no id is given; otherwise the stored query text for that id
        /// is handed to GetPlaceholdersInString.
        /// </summary>
        public IEnumerable<string> GetQueryPlaceholders(Guid? dataQueryId)
        {
            if (!dataQueryId.HasValue) return Enumerable.Empty<string>();

            return getDataQuery(dataQueryId).GetPlaceholdersInString();
        }

        #endregion
        
        #region Resource Queries
        /// <summary>
        /// Returns null with a warning when no data source id is given, and again when the id
        /// matches no stored query.
        /// </summary>
        public async Task<DataTable?> ExecuteQuery(Guid? dataSourceId, Guid? dataQueryId, FilterContextBuilder filterBuilder, CancellationToken cancellationToken = default)
        {
            
            // retrieve the connection string
            if (!dataSourceId.HasValue)
            {
                _logger.LogWarning("Data source is empty, unable to find connection string");
                return null;
            }

            // Must run before filterBuilder.Build() on the next line. GetConnectionString adds the
            // passwords to the builder and removes them in its finally, so queryFilter is built
            // from the builder after that removal.
            var connectionString = await _connectionStringService.GetConnectionString(dataSourceId, filterBuilder);
            var queryFilter = new FilterHelper(filterBuilder.Build());
            
            // No provider prefix is added here; the resolved string is used as is.
            await using var connection = new SqlConnection(connectionString);
            
            // An unknown query id gives a null query, so there is nothing to run and null is returned.
            var dataQuery = getDataQuery(dataQueryId);
            if (dataQuery == null)
            {
                _logger.LogWarning("Data query not found, unable to execute query");
                return null;
            }
            var queryObject = await replacePlaceholdersWithParameters(dataQuery, queryFilter);
            // Logs the rewritten text, with @ markers in place of the {{...}} tokens.
            _logger.LogDebug("Query to run: {0}", queryObject.Query);
            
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
        
        /// <summary>
        /// No id gives an empty string, which passes ExecuteQuery's null check; an id matching no
        /// cached query gives null.
        /// </summary>
        private string getDataQuery(Guid? dataQueryId)
        {
            if (!dataQueryId.HasValue) return string.Empty;
            
            return _settingsManager.Cached.ConnectionDataQueries.FirstOrDefault(y => y.Id == dataQueryId)?.Query;
        }
        
        #endregion
    }
}
