/*
 * Runs a query-based pre-processing stage for an indexed file and stores the query result as
 * metadata on that file. Execute picks a path from the provider string: an authority service query
 * built from a filter, or a SQL Server query run through Dapper. Both paths find the configured
 * data query (and, for SQL, the data source) in the cached settings. They build a filter helper
 * from the item, the file and the global placeholders, then write the rows into the file's
 * metadata under the output id and commit storage. In SQL text, placeholders become generated
 * parameters whose values the filter helper resolves, while placeholders in the decrypted
 * connection string are resolved with stored passwords available.
 */
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Dapper;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Util.Query;
using JetBrains.Annotations;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;

public class QueryPreProcessingStageExecutor : PreProcessorStageExecutorBase<QueryStage>
{
    private readonly IFileStorageRepository _fileStorage;
    private readonly IndexingReadContext _indexingReadModel;
    /// <summary>
    /// Used only to work out the next stage id carried by every success result.
    /// </summary>
    private readonly IStageResolverHelper _stageLocator;
    /// <summary>
    /// The cached settings supply data sources, data queries, password stores and global
    /// placeholders to both query paths.
    /// </summary>
    private readonly SettingsManager _settingsManager;
    private readonly IEncryptionHelper _encryptionHelper;
    private readonly IPageLocator<IPage> _pageLocator;
    private readonly IAuthorityQueryService _authorityQueryService;
    private readonly ILogger<QueryPreProcessingStageExecutor> _logger;

    public QueryPreProcessingStageExecutor(
        IFileStorageRepository fileStorage,
        IStageResolverHelper stageLocator,
        IndexingReadContext indexingReadModel,
        SettingsManager settingsManager,
        IEncryptionHelper encryptionHelper,
        IPageLocator<IPage> pageLocator,
        ILogger<QueryPreProcessingStageExecutor> logger,
        IAuthorityQueryService authorityQueryService
    )
    {
        _fileStorage = fileStorage;
        _stageLocator = stageLocator;
        _indexingReadModel = indexingReadModel;
        _settingsManager = settingsManager;
        _encryptionHelper = encryptionHelper;
        _pageLocator = pageLocator;
        _logger = logger;
        _authorityQueryService = authorityQueryService;
    }

    public override async Task<PreProcessorStageExecutionResult> Execute(PreProcessorStageContext context,
        QueryStage configuration,
        CancellationToken cancellationToken)
    {
        // Only the exact string "Authority.Server" goes to the authority path;
        // "System.Data.SqlClient", any other value and null all fall through to the SQL path.
        switch (configuration.Provider)
        {
            case "Authority.Server":
                return await handleAuthority(context, configuration, cancellationToken);
            case "System.Data.SqlClient":
            default:
                return await handleSql(context, configuration, cancellationToken);
        }
    }

    private async Task<PreProcessorStageExecutionResult> handleAuthority(PreProcessorStageContext context, QueryStage configuration, CancellationToken cancellationToken)
    {
        // A missing data query throws rather than returning an error result, and the file is
        // loaded only after the query is found.
        var currentDataQuery = _settingsManager.Cached.ConnectionDataQueries.FirstOrDefault(q =>
            q.Id == configuration.DataQueryId);

        if (currentDataQuery is null)
        {
            _logger.LogWarning("Unable to find either the data query");
            throw new InvalidOperationException($"Failed to find Data Query with Id : {configuration.DataQueryId}");
        }

        var file = _fileStorage.Get(context.FileId);

        // No passwords are added to this filter, so password placeholders are not resolved when
        // building the authority query.
        var filterHelper = await GetFilterHelper(context, file, false);

        var result = await _authorityQueryService.ExecuteQuery(
            currentDataQuery.Id,
            filterHelper.ToBuilder(),
            cancellationToken);

        // An empty result still counts as success and leaves the file's metadata unchanged.
        if (result.Rows.Count == 0)
        {
            _logger.LogInformation("Query resulted in no data");
            return successResult(context);
        }

        // Single-value parsing needs exactly one row and one column; a one-row, two-column result,
        // for example, goes to the collection branch even when SingleResultParse is set.
        if (configuration.SingleResultParse && result.Rows.Count == 1 && result.Columns.Count == 1)
        {
            var value = result.Rows[0][result.Columns[0]]?.ToString();
            var newMetadata = new SingleMetadataItem(
                    configuration.OutputMetadataId ?? "queryStageResult",
                    value)
                .AddAttribute("source", configuration.Name)
                .AddAttribute("sourceType", nameof(QueryPreProcessingStageExecutor));
            await ApplyMetadata(configuration, file, newMetadata);
        }
        else
        {
            var newMetadata = new CollectionMetadataItem(configuration.OutputMetadataId ?? "queryStageResult");

            _logger.LogInformation("Executed query has a result. Parsing values.");
            // Each row becomes an object named by its zero-based position ("0", "1", ...), holding
            // one single item per column tagged with this stage as its source.
            var index = 0;
            foreach (DataRow row in result.Rows)
            {
                var subItem = new ObjectMetadataItem(index.ToString());
                foreach (DataColumn column in result.Columns)
                {
                    var singleMetadataItem = new SingleMetadataItem(column.ColumnName,
                            row[column]?.ToString())
                        .AddAttribute("source", configuration.Name)
                        .AddAttribute("sourceType", nameof(QueryPreProcessingStageExecutor));
                    subItem.Add(singleMetadataItem);
                }

                newMetadata.Add(subItem);
                index++;
            }

            _logger.LogInformation($"Parsed {index} rows of results");
            await ApplyMetadata(configuration, file, newMetadata);
        }

        return successResult(context);
    }

    private async Task<PreProcessorStageExecutionResult> handleSql(PreProcessorStageContext context, QueryStage configuration, CancellationToken cancellationToken)
    {
        // Both the data source and the data query must exist in the cached settings; if either is
        // missing, the method throws.
        var currentDataSource =
            _settingsManager.Cached.ConnectionDataSources.FirstOrDefault(q =>
                q.Id == configuration.DataSourceId);
        var currentDataQuery =
            _settingsManager.Cached.ConnectionDataQueries.FirstOrDefault(q =>
                q.Id == configuration.DataQueryId);

        if (currentDataSource is null || currentDataQuery is null)
        {
            _logger.LogWarning("Unable to find either the sql stage data query or data source");
            throw new InvalidOperationException($"Failed to find Data Source with Id : {configuration.DataSourceId} or Data Query with Id : {configuration.DataQueryId}");
        }

        var query = currentDataQuery.Query;
        var connectionString = currentDataSource.ConnectionString;
        // The emptiness check runs on the stored encrypted text, before decryption.
        if (string.IsNullOrEmpty(connectionString))
        {
            _logger.LogWarning("Connection string is blank or empty");
            throw new InvalidOperationException("Invalid connection string for Sql Stage");
        }

        connectionString = _encryptionHelper.Decrypt(connectionString);

        var file = _fileStorage.Get(context.FileId);

        var filterHelper = await GetFilterHelper(context, file, false);

        // A second helper with passwords is used only for the connection string, so stored
        // password values can fill placeholders there while query parameters are resolved without
        // them.
        var passwordFilterHelper = await GetFilterHelper(context, file, true);
        var connectionFilterDetails = await passwordFilterHelper.Process(connectionString,
            false);
        // Process returns an object, which is cast here to the string the SqlConnection needs.
        connectionString = (string)connectionFilterDetails;

        var connection = new SqlConnection(connectionString);
        await using (connection.ConfigureAwait(false))
        {
            _logger.LogInformation("Original query to run: {0}", query);

            // Replace query variables with parameters
            var replaceTask = await replacePlaceholdersWithParameters(query, filterHelper);

            _logger.LogInformation("Query to run: {0}", query);
            var command = connection.CreateCommand();
            await using (command.ConfigureAwait(false))
            {
                // Each placeholder value is passed to Dapper as a named parameter instead of being
                // spliced into the SQL text.
                var parameterObject = new DynamicParameters();
                foreach (var parameter in replaceTask.Parameters)
                {
                    _logger.LogInformation("Adding parameter " + parameter.Name + " with value " +
                                           parameter.Value);
                    parameterObject.Add(parameter.Name, parameter.Value);
                }

                // The connection is opened only after the parameters are built, and the
                // surrounding using blocks dispose it on every return or exception.
                await connection.OpenAsync();

                // replaceTask.Query holds the parameterised SQL that actually runs; the local
                // query variable still holds the original text.
                var value =
                    await connection.QueryAsync(replaceTask.Query, parameterObject);

                SingleMetadataItem? singleResult;

                // With SingleResultParse and exactly one row, the first column's value is kept and
                // the rest ignored, and a row with no columns yields an empty string. Unlike the
                // authority path, the column count is not checked.
                if (configuration.SingleResultParse && value.Count() == 1)
                {
                    string? val = string.Empty;
                    foreach (var row in value.First())
                    {
                        // Dapper's dynamic rows enumerate as name/value pairs, so the first pair
                        // gives the first column.
                        KeyValuePair<string, object> val1 = (KeyValuePair<string, object>)row;
                        val = val1.Value?.ToString();
                        break;
                    }
                    singleResult = new SingleMetadataItem(configuration.OutputMetadataId ?? "queryStageResult",
                        val);
                    await ApplyMetadata(configuration, file, singleResult);
                }
                else
                {
                    CollectionMetadataItem newMetadata =
                        new CollectionMetadataItem(configuration.OutputMetadataId ?? "queryStageResult");
                    // Rows are written only when there is at least one row and an explicit
                    // OutputMetadataId; otherwise nothing is stored, even though the collection
                    // was named with the fallback. Columns here get no source attributes, unlike
                    // the authority path.
                    if (value.Any() && !string.IsNullOrEmpty(configuration.OutputMetadataId))
                    {
                        _logger.LogInformation("Executed query has a result. Parsing values.");
                        int rows = 0;
                        foreach (var rowResult in value)
                        {
                            ObjectMetadataItem newMetadataRow = new ObjectMetadataItem(rows.ToString());
                            foreach (KeyValuePair<string, object> col in rowResult)
                            {
                                newMetadataRow.Add(new SingleMetadataItem(col.Key, col.Value?.ToString()));
                            }
                            newMetadata.Add(newMetadataRow);
                            rows++;
                        }

                        _logger.LogInformation($"Parsed {rows} rows of results");
                        await ApplyMetadata(configuration, file, newMetadata);
                    }
                }

                return successResult(context);
            }
        }
    }

    private async Task ApplyMetadata(QueryStage configuration, IFile file,
        IMetaDataItem metadata)
    {
        // The key is OutputMetadataId (or "queryStageResult") with spaces removed, while the item
        // itself was named with the raw id or "queryStageResult"; the two may differ.
        string outputMetadataName = (configuration.OutputMetadataId ?? "queryStageResult").RemoveSpaces();
        // Assigning by key replaces any metadata already stored under that name, and each call
        // commits storage on its own.
        file.Metadata[outputMetadataName] = metadata;
        await _fileStorage.Commit();
    }

    [MustDisposeResource]
    public async Task<FilterHelper> GetFilterHelper(PreProcessorStageContext context, IFile? file = null, bool includePasswords = false)
    {
        // The item is read without tracking, together with its queue and file, and an unknown id
        // yields null.
        var item = await GetItem(context.ItemId);

        // Create filter helper
        FilterContextBuilder contextBuilder = new FilterContextBuilderFactory().Default()
            .AddGlobalPlaceholders(_settingsManager)
            .AddItem(item)
        ;
        // File details are added only when a file is passed, and its metadata is registered both
        // as file metadata and as general metadata.
        if (file != null)
        {
            contextBuilder.AddFileMetadata(file.Metadata).AddMetadata(file.Metadata);
            contextBuilder.AddFilePath(file.Subject.Name);
        }

        if (includePasswords)
        {
            contextBuilder.AddPasswords(getPasswords());
        }

        return new FilterHelper(contextBuilder.Build());
    }

    private async Task<ItemDto?> GetItem(Guid itemId) => await _indexingReadModel.Items
        .AsNoTracking()
        .Include(i => i.Queue)
        .Include(i => i.File)
        .FirstOrDefaultAsync(y => y.Id == itemId);

    public List<FilterPrimitive<string>> getPasswords()
    {
        // Stores with null or empty values are skipped; the rest are decrypted and exposed under
        // their store names.
        return _settingsManager.Cached.ConnectionPasswordStores.Where(p => !string.IsNullOrEmpty(p.Value)).Select(y =>
                new FilterPrimitive<string>(y.Name,
                    _encryptionHelper.Decrypt(y.Value)))
            .ToList();
    }

    private async Task<ReplaceResults> replacePlaceholdersWithParameters(string query, FilterHelper? filterContext)
    {
        var results = new ReplaceResults();

        // The lazy pattern matches the shortest run from "{{" to the next "}}", so "{{a}} and
        // {{b}}" yields two matches rather than one spanning both.
        const string pattern = @"{{.+?}}";
        // With a null query, no placeholders or no filter helper, the query is returned unchanged
        // and no parameters are created.
        if (query != null && Regex.IsMatch(query, pattern) && filterContext != null)
        {
            foreach (var placeholder in Regex.Matches(query, pattern))
            {
                // Each match gets a fresh name of 32 hex digits, which forms the SQL parameter
                // once the "@" prefix is added.
                string paramName = Guid.NewGuid().ToString("N");
                results.Parameters.Add(new ReplaceResults.QueryParameter
                {
                    Name = paramName ?? "",
                    Value = placeholder.ToString()
                });

                // Replace swaps every occurrence of the placeholder text, so when the same
                // placeholder appears twice, the first match replaces both and the second adds a
                // parameter whose name no longer appears in the query.
                query = query.Replace(placeholder.ToString(), "@" + paramName);
            }

            // Parse variables in query
            foreach (var param in results.Parameters)
            {
                // Values start as the raw placeholder text, such as "{{x}}", and are resolved by
                // the filter helper only after all replacements are done.
                var result = await filterContext.Process(param.Value, false);
                param.Value = (string)result;
            }
        }

        results.Query = query;

        return results;
    }

    private Guid? getNextStage(PreProcessorStageContext context) =>
        _stageLocator.GetNextStage(context);

    /// <summary>
    /// Every success result carries the job id and the next stage from the locator, with all flags
    /// set to false.
    /// </summary>
    private PreProcessorStageExecutionResult successResult(PreProcessorStageContext context) =>
        new PreProcessorStageExecutionResult(context.JobId)
        {
            Splits = false,
            NextStage = getNextStage(context),
            IsSkip = false,
            IsError = false,
            IsIndexed = false,
            External = false
        };

    /// <summary>
    /// Carries the rewritten query and the parameters created for it from placeholder replacement
    /// to execution.
    /// </summary>
    public class ReplaceResults
    {
        public List<QueryParameter> Parameters { get; set; } = new List<QueryParameter>();

        public string? Query { get; set; }

        public class QueryParameter
        {
            public string? Name { get; set; }

            public string? Value { get; set; }
        }
    }
}
