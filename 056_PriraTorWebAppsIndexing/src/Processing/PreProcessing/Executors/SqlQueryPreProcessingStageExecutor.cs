/*
 * Runs a configured SQL query as a pre-processing stage and stores the returned rows as metadata
 * on the file being processed. Execute finds the data source and query in cached settings,
 * decrypts the connection string and resolves its placeholders, passwords included, through a
 * filter helper built from global placeholders, file metadata, the file path and the queue item.
 * Placeholders in the query text become generated SQL parameters whose values come from a second
 * filter helper without passwords, and Dapper runs the query. Each row becomes a numbered object
 * under the output metadata id, the file store is committed, and the stage reports success with
 * the next stage.
 */
using System.Data;
using System.Text.RegularExpressions;
using Dapper;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;

using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;

using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

using NodaTime;
using StringHelper = PriraTor.WebApps.Util.Filter.Runtime.StringHelper;
using Microsoft.Data.SqlClient;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;

public class SqlQueryPreProcessingStageExecutor : PreProcessorStageExecutorBase<SqlQueryStage>
{
    private readonly IFileStorageRepository _fileStorage;
    private readonly IndexingReadContext _indexingReadModel;
    private readonly IStageResolverHelper _stageLocator;
    private readonly SettingsManager _settingsManager;
    private readonly IEncryptionHelper _encryptionHelper;
    private readonly IPageLocator<IPage> _pageLocator;
    private readonly ILogger<SqlQueryPreProcessingStageExecutor> _logger;

    public SqlQueryPreProcessingStageExecutor(
        IFileStorageRepository fileStorage, 
        IStageResolverHelper stageLocator,
        IndexingReadContext indexingReadModel,
        SettingsManager settingsManager,
        IEncryptionHelper encryptionHelper, 
        IPageLocator<IPage> pageLocator, 
        ILogger<SqlQueryPreProcessingStageExecutor> logger)
    {
        _fileStorage = fileStorage;
        _stageLocator = stageLocator;
        _indexingReadModel = indexingReadModel;
        _settingsManager = settingsManager;
        _encryptionHelper = encryptionHelper;
        _pageLocator = pageLocator;
        _logger = logger;
    }

    public override async Task<PreProcessorStageExecutionResult> Execute(
        PreProcessorStageContext context, 
        SqlQueryStage configuration, 
        CancellationToken cancellationToken)
    {
        // Both ids are looked up in the cached settings, and a missing data source or query stops
        // the stage with an exception.
        var currentDataConnection = _settingsManager.Cached.ConnectionDataSources.FirstOrDefault(q => q.Id == configuration.DataSourceId);
        var currentDataQuery = _settingsManager.Cached.ConnectionDataQueries.FirstOrDefault(q => q.Id == configuration.DataQueryId);

        // check that neither the data query nor the data source is null
        if (currentDataConnection == null || currentDataQuery == null)
        {
            _logger.LogWarning("Unable to find either the sql stage data query or data source");
            throw new InvalidOperationException(
                $"Failed to find Data Source with Id : {configuration.DataSourceId} or Data Query with Id : {configuration.DataQueryId}");
        }

        // get query
        var query = currentDataQuery.Query;

        // get connection
        var connectionString = currentDataConnection.ConnectionString;
        if (string.IsNullOrEmpty(connectionString))
        {
            _logger.LogWarning("Connection string is blank or empty");
            throw new InvalidOperationException("Invalid connection string for Sql Stage");
        }
        // Decryption runs only after the emptiness check, so an empty stored value never reaches
        // the decryptor.
        connectionString = _encryptionHelper.Decrypt(connectionString);

        var file = _fileStorage.Get(context.FileId);
        var filterHelper = await GetFilterHelper(context, file);
        // Two helpers are built: only this one carries the decrypted passwords, so password
        // placeholders resolve in the connection string but not in query parameter values.
        var connectionStringFilterHelper = await GetFilterHelper(context, file, true);


        // The connection string is processed as template text, so resolved values are substituted
        // straight into it rather than bound as parameters.
        var connectionStringFilterResult = await connectionStringFilterHelper.Process(connectionString);
        connectionString = (string)connectionStringFilterResult;

        await using var connection = new SqlConnection(connectionString);

        _logger.LogInformation("Original query to run: {0}", query);
        // For example, a query ending in "Id = {{x}}" comes back ending in "Id = @" plus 32 hex
        // digits, with a parameter of that name holding the resolved value of "{{x}}".
        var replaceTask = await replacePlaceholdersWithParameters(query, filterHelper);
        _logger.LogInformation("Query to run: {0}", replaceTask.Query);

        await using var command = connection.CreateCommand();

        DynamicParameters parameterObject = new DynamicParameters();
        foreach (var parameter in replaceTask.Parameters)
        {
            _logger.LogInformation("Adding parameter " + parameter.Name + " with value " + parameter.Value);
            parameterObject.Add(parameter.Name, parameter.Value);
        }

        await connection.OpenAsync();
        var results = await connection.QueryAsync(replaceTask.Query, parameterObject);

        CollectionMetadataItem metadata = new CollectionMetadataItem(configuration.OutputMetadataId ?? "sqlStageResult");

        // Metadata is written and committed only when the query returned at least one row and an
        // output id is configured; otherwise the file is left untouched.
        if (results.Any() && !string.IsNullOrEmpty(configuration.OutputMetadataId))
        {
            _logger.LogInformation("Executed query has a result. Parsing values.");
            var rowCount = 0;
            foreach (var row in results)
            {
                // Rows are keyed by position, so two rows with columns Name and Age give objects
                // "0" and "1", each holding Name and Age as strings, and a null column value is
                // stored as null.
                var rowValue = new ObjectMetadataItem(rowCount.ToString());
                // Dapper's dynamic rows can be enumerated as column-name and value pairs, which is
                // what this loop relies on.
                foreach (KeyValuePair<string, object> kvp in row)
                {
                    rowValue.Add(new SingleMetadataItem(kvp.Key, kvp.Value?.ToString()));
                }
                metadata.Add(rowValue);
                rowCount++;
            }
            _logger.LogInformation($"Parsed {rowCount} rows of results");

            // The metadata key is the output id passed through StringHelper.RemoveSpaces, so it
            // can differ from the configured text.
            var targetMetadataId = StringHelper.RemoveSpaces(configuration.OutputMetadataId);
            file.Metadata[targetMetadataId] = metadata;

            // The commit persists the metadata assignment made just above on the stored file.
            await _fileStorage.Commit();
        }

        return successResult(context);
    }

    public async Task<FilterHelper> GetFilterHelper(PreProcessorStageContext context, IFile? file = null, bool includePasswords = false)
    {
        // GetItem yields null when no item has this id, and that null is passed to the filter
        // context as it is.
        var itemDto = await GetItem(context.ItemId);
        var filterContext = new FilterContextBuilderFactory().Default()
            .AddGlobalPlaceholders(_settingsManager)
            .AddMetadata(file.Metadata)
            .AddItem(itemDto);

        if (file != null)
            filterContext.AddFilePath(file.Subject.Name);

        if (includePasswords) filterContext.AddPasswords(getPasswords());

        return new FilterHelper(filterContext.Build());
    }

    private async Task<ItemDto> GetItem(Guid itemId)
    {
        // The read is untracked and loads the item's Queue and File, so the placeholders can draw
        // on both without further queries.
        var item = await _indexingReadModel.Items.AsNoTracking()
            .Include(i => i.Queue)
            .Include(i => i.File)
            .FirstOrDefaultAsync(y => y.Id == itemId);

        return item;
    }

    public List<FilterPrimitive<string>> getPasswords()
    {
        // Entries with empty values are skipped; each remaining one is decrypted and exposed under
        // its store name.
        var results =
            _settingsManager.Cached.ConnectionPasswordStores.Where(p => !string.IsNullOrEmpty(p.Value))
                .Select(y =>
                    new FilterPrimitive<string>(y.Name, _encryptionHelper.Decrypt(y.Value))).ToList();

        return results;
    }

    private async Task<ReplaceResults> replacePlaceholdersWithParameters(string query, FilterHelper filterContext)
    {
        var results = new ReplaceResults();

        // The lazy quantifier makes "{{a}} and {{b}}" yield two matches instead of one match
        // spanning both.
        string placeholderRegex = "{{.+?}}";

        // A null query, a query without placeholders or a null filter helper returns the query
        // unchanged with no parameters.
        if (query != null && Regex.IsMatch(query, placeholderRegex))
        {
            if (filterContext != null)
            {
                var regexMatches = Regex.Matches(query, placeholderRegex);

                foreach (var regexMatch in regexMatches)
                {
                    // The "N" format gives 32 hex digits without hyphens, a unique name that can
                    // follow "@" in SQL.
                    var guid = Guid.NewGuid().ToString("N");

                    results.Parameters.Add(new ReplaceResults.QueryParameter
                    {
                        Name = guid ?? "",
                        Value = regexMatch.ToString()
                    });
                    // Replace swaps every occurrence of the matched text, so a placeholder
                    // repeated in the query is bound to the parameter made for its first match.
                    query = query.Replace(regexMatch.ToString(), "@" + guid);
                }

                // Values are resolved in a second pass after all replacements, each starting from
                // its original placeholder text; a result that is not a string makes the cast
                // throw.
                foreach (var parameter in results.Parameters)
                {
                    parameter.Value = (string)await filterContext.Process(
                         parameter.Value);
                }
            }
        }

        results.Query = query;
        
        return results;
    }

    /// <summary>
    /// ReplaceResults carries the rewritten query and the parameter names and resolved values that
    /// Execute binds through Dapper.
    /// </summary>
    public class ReplaceResults
    {
        public string Query { get; set; }
        public List<QueryParameter> Parameters { get; set; } = new();

        public class QueryParameter
        {
            public string Name { get; set; }

            public string Value { get; set; }
        }
    }

    private Guid? getNextStage(PreProcessorStageContext context)
    {
        return _stageLocator.GetNextStage(context);
    }

    /// <summary>
    /// The flags are the same on every call, so this result does not depend on whether the query
    /// returned rows; only the next stage comes from the stage locator.
    /// </summary>
    private PreProcessorStageExecutionResult successResult(PreProcessorStageContext context)
    {
        return new PreProcessorStageExecutionResult(context.JobId)
        {
            Splits = false,
            NextStage = getNextStage(context),
            IsSkip = false,
            IsError = false,
            IsIndexed = false,
            External = false
        };
    }
}
