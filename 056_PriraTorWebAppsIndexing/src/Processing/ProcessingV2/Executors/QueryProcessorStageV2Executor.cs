/*
 * Runs one query stage of a V2 processing pipeline and turns each result row into metadata on the
 * stage result. Execute picks the path by provider name. The authority path hands the configured
 * query id and a filter context to the authority query service. The SQL path decrypts the data
 * source's connection string and resolves its placeholders with a password-bearing filter. It then
 * rewrites the query's {{...}} placeholders into Dapper parameters whose values come from a filter
 * without passwords. Both paths end with NextStage null, so the pipeline does not continue past
 * this stage.
 */
using Dapper;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Util.Query;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Data.SqlClient;
using System.Data;
using System.Text.RegularExpressions;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;

/// <summary>
/// Executes QueryProcessorStage configurations, reading data sources, queries and password stores
/// from the cached settings.
/// </summary>
public class QueryProcessorStageV2Executor : StageExecutorBase<QueryProcessorStage>
{
    private readonly IEncryptionHelper _encryptionHelper;
    /// <summary>
    /// Its Cached settings supply the data sources, data queries and password stores looked up by
    /// id, plus the global placeholders added to every filter context.
    /// </summary>
    private readonly SettingsManager _settingsManager;
    private readonly IProfileService _profileService;
    private readonly IActionLocator _actionLocator;
    private readonly IFileStorageService _fileStorage;
    private readonly IndexingReadContext _indexingReadModel;
    private readonly IPageLocator<IPage> _pageLocator;
    private readonly IAuthorityQueryService _authorityQueryService;
    private readonly ILogger<QueryProcessorStageV2Executor> _logger;
    public QueryProcessorStageV2Executor(SettingsManager settingsManager,
                                         IEncryptionHelper encryptionHelper,
                                         IProfileService profileService,
                                         IActionLocator actionLocator,
                                         IFileStorageService fileStorage,
                                         IndexingReadContext indexingReadModel,
                                         IPageLocator<IPage> pageLocator,
                                         ILogger<QueryProcessorStageV2Executor> logger,
                                         IAuthorityQueryService authorityQueryService)
    {
        _settingsManager = settingsManager;
        _encryptionHelper = encryptionHelper;
        _profileService = profileService;
        _actionLocator = actionLocator;
        _fileStorage = fileStorage;
        _indexingReadModel = indexingReadModel;
        _pageLocator = pageLocator;
        _logger = logger;
        _authorityQueryService = authorityQueryService;
    }

    /// <summary>
    /// The cancellation token is not passed on to either path.
    /// </summary>
    public override async Task<ProcessorStageV2Result> Execute(QueryProcessorStage configuration, ProcessorStageV2Context context,
                                                           CancellationToken cancellationToken)
    {
        // Any provider other than "Authority.Server" falls through to the SQL path, so an unknown
        // or empty provider name is run as SQL Server.
        switch (configuration.Provider)
        {
            case "Authority.Server":
                return await handleAuthority(configuration, context);
            case "System.Data.SqlClient":
            default:
                return await handleSql(configuration, context);

        }
    }

    /// <summary>
    /// Only the data query has to exist here; the query text is not read, because the authority
    /// service gets the query id and a filter builder instead.
    /// </summary>
    private async Task<ProcessorStageV2Result> handleAuthority(QueryProcessorStage configuration, ProcessorStageV2Context context)
    {
        var currentPage = _pageLocator.GetPage(context.PageId)!;
        var currentDataSource = _settingsManager.Cached.ConnectionDataSources.FirstOrDefault(q => q.Id == configuration.DataSourceId);
        var currentDataQuery = _settingsManager.Cached.ConnectionDataQueries.FirstOrDefault(q => q.Id == configuration.DataQueryId);

        if (currentDataQuery == null)
        {
            _logger.LogWarning("Unable to find the query stage data query");
            throw new InvalidOperationException($"Failed to find Data Query with Id : {configuration.DataQueryId}");
        }
        var query = currentDataQuery.Query;
        var currentFile = await _fileStorage.Get(context.FileId);

        // Passwords are not included in this filter context.
        var filterContext = await GetFilterHelper(context, currentFile, false, currentPage);

        var result = await _authorityQueryService.ExecuteQuery(currentDataQuery.Id, filterContext.ToBuilder());

        var metadata = new MetadataCollection();

        _logger.LogInformation("Executed query has a result. Parsing values.");

        // x names each row object by its zero-based index, so three rows become items "0", "1" and
        // "2", and x ends as the row count for the log line.
        int x = 0;
        foreach (DataRow row in result.Rows)
        {
            var rowObjectItem = new ObjectMetadataItem(x.ToString());
            foreach (DataColumn col in result.Columns)
            {
                // Each cell becomes a single item keyed by column name with its string form; a
                // null cell gives a null value.
                rowObjectItem.Add(new SingleMetadataItem(col.ColumnName, row[col]?.ToString()));
            }
            metadata.Add(rowObjectItem);
            x++;
        }

        _logger.LogInformation($"Parsed {x} rows of results");

        // Index in the configuration decides between ResultStatus.Index and CompleteNoProcessing;
        // an empty table still returns an empty collection.
        return new ProcessorStageV2Result
        {
            Metadata = metadata,
            Status = configuration.Index ? ResultStatus.Index : ResultStatus.CompleteNoProcessing,
            NextStage = null,
            StageName = configuration.Alias
        };
    }

    /// <summary>
    /// Requires both the data source and the data query, and a non-empty connection string, or
    /// throws InvalidOperationException before any connection is made.
    /// </summary>
    private async Task<ProcessorStageV2Result> handleSql(QueryProcessorStage configuration, ProcessorStageV2Context context)
    {

        var currentPage = _pageLocator.GetPage(context.PageId)!;
        var currentDataSource = _settingsManager.Cached.ConnectionDataSources.FirstOrDefault(q => q.Id == configuration.DataSourceId);
        var currentDataQuery = _settingsManager.Cached.ConnectionDataQueries.FirstOrDefault(q => q.Id == configuration.DataQueryId);
        if (currentDataSource == null || currentDataQuery == null)
        {
            _logger.LogWarning(
                "Unable to find either the sql stage data query or data source");
            throw new InvalidOperationException($"Failed to find Data Source with Id : {configuration.DataSourceId} or Data Query with Id : {configuration.DataQueryId}");
        }

        var query = currentDataQuery.Query;
        var connectionString = currentDataSource.ConnectionString;

        if (string.IsNullOrEmpty(connectionString))
        {
            _logger.LogWarning("Connection string is blank or empty");
            throw new InvalidOperationException("Invalid connection string for Sql Stage");
        }

        // attempt to decrypt the value
        connectionString = _encryptionHelper.Decrypt(connectionString);
        var currentFile = await _fileStorage.Get(context.FileId);
        // This filter has no passwords and is used only to resolve the values of the query
        // parameters.
        var filterContext = await GetFilterHelper(context, currentFile, false, currentPage);
        // A second filter that does include the decrypted password stores is run over the
        // decrypted connection string, so placeholders inside it are resolved before the
        // connection is built.
        var fullFilterContext =
            await (await GetFilterHelper(context, currentFile, true, currentPage)).Process(connectionString, false);
        connectionString = (string)fullFilterContext;

        var connection = new SqlConnection(connectionString);

        try
        {
            _logger.LogInformation("Original query to run: {0}", query);
            // The query text is rewritten so placeholder values are bound as parameters and not
            // written into the SQL text.
            var replaceTask = await replacePlaceholdersWithParameters(query, filterContext);
            _logger.LogInformation("Query to run: {0}", replaceTask.Query);
            var command = connection.CreateCommand();
            try
            {
                var parameterObject = new DynamicParameters();
                foreach (var item in replaceTask.Parameters)
                {
                    _logger.LogInformation("Adding parameter " + item.Name + " with value " + item.Value);
                    parameterObject.Add(item.Name, item.Value);
                }

                // The connection is opened only after every parameter has been resolved and added.
                await connection.OpenAsync();

                var queryResults = await connection.QueryAsync(replaceTask.Query, parameterObject);

                var metadata = new MetadataCollection();

                if (queryResults.Any())
                {
                    _logger.LogInformation("Executed query has a result. Parsing values.");
                    int x = 0;

                    // Each Dapper row is enumerated as key/value pairs of column name and value.
                    foreach (dynamic row in queryResults)
                    {
                        // Unlike the authority path, rows are wrapped in CollectionMetadataItem,
                        // named by zero-based index.
                        CollectionMetadataItem rowCollectionItem = new CollectionMetadataItem(x.ToString());
                        foreach (KeyValuePair<string, object> innerRow in row)
                        {
                            rowCollectionItem.Add(new SingleMetadataItem(innerRow.Key, innerRow.Value?.ToString()));
                        }

                        metadata.Add(rowCollectionItem);
                        x++;
                    }

                    _logger.LogInformation($"Parsed {x} rows of results");
                }

                // With no rows, the metadata collection stays empty but a result is still returned
                // with the configured status.
                return new ProcessorStageV2Result
                {
                    Metadata = metadata,
                    Status = configuration.Index ? ResultStatus.Index : ResultStatus.CompleteNoProcessing,
                    NextStage = null,
                    StageName = configuration.Alias
                };
            }
            finally
            {
                if (command != null)
                {
                    await command.DisposeAsync();
                }
            }
        }
        finally
        {
            // The outer finally disposes the connection even when opening it or running the query
            // throws.
            if (connection != null)
            {
                await connection.DisposeAsync();
            }
        }
    }

    /// <summary>
    /// Builds the placeholder context from the user's profile summary, the indexed item, the stage
    /// metadata, frontends, action and earlier stages. File metadata and path are added only when a
    /// file is given, and the page only when one is given. Passwords are added only when
    /// includePasswords is true.
    /// </summary>
    public async Task<FilterHelper> GetFilterHelper(ProcessorStageV2Context context, IFile? file, bool includePasswords = false,
        IPage? page = null)
    {
        var userProfile = await _profileService.GetSummary(context.UserId);

        // The item can be null when no row matches context.ItemId.
        var query = await GetItem(context.ItemId);

        var filterContext = new FilterContextBuilderFactory().Default()
                                                             .AddGlobalPlaceholders(_settingsManager)
                                                             .AddUser(userProfile)
                                                             .AddMetadata(context.Metadata)
                                                             .AddFrontends(context.Frontends, getActionFrontends(context))
                                                             .AddAction(_actionLocator.For(context.ActionId))
                                                             .AddStages(context.Stages)
                                                             .AddItem(query, _settingsManager.Cached);

        if (file != null)
        {
            filterContext.AddFileMetadata(file.Metadata);
            filterContext.AddFilePath(file.Subject.Name);
        }

        if (includePasswords)
        {
            filterContext.AddPasswords(getPasswords());
        }

        if (page != null)
        {
            filterContext.AddPage(page);
        }

        return new FilterHelper(filterContext.Build());
    }

    /// <summary>
    /// Reads the item without change tracking, with its queue and file loaded, and returns null
    /// when the id is not found.
    /// </summary>
    private async Task<ItemDto> GetItem(Guid itemId)
    {
        return await _indexingReadModel.Items.AsNoTracking()
                                       .Include(i => i.Queue)
                                       .Include(i => i.File)
                                       .FirstOrDefaultAsync(y => y.Id == itemId);
    }

    /// <summary>
    /// Password stores with an empty value are skipped; every other one becomes a primitive of its
    /// name and its decrypted value.
    /// </summary>
    public List<FilterPrimitive<string>> getPasswords()
    {
        return _settingsManager.Cached.ConnectionPasswordStores
                               .Where(p => !string.IsNullOrEmpty(p.Value))
                               .Select(y => new FilterPrimitive<string>(y.Name, _encryptionHelper.Decrypt(y.Value)))
                               .ToList();
    }

    /// <summary>
    /// Yields null when no action is found for the id or the action has no frontends.
    /// </summary>
    private IEnumerable<IFrontEnd> getActionFrontends(ProcessorStageV2Context context)
    {
        return _actionLocator.For(context.ActionId)?.Frontends ?? null;
    }

    /// <summary>
    /// Replaces each {{...}} placeholder with an @ parameter named by a fresh GUID. Each parameter
    /// first holds the raw placeholder text, braces included, and afterwards holds that text
    /// processed by the filter and cast to string.
    /// </summary>
    private async Task<ReplaceResults> replacePlaceholdersWithParameters(string? query, FilterHelper filterContext)
    {
        var results = new ReplaceResults();
        // The lazy match stops at the first closing braces, so "{{A}} and {{B}}" gives two
        // matches, not one.
        string pattern = "{{.+?}}";
        // A null query, a query with no placeholder or a null filter returns the query unchanged
        // with no parameters.
        if (query != null && Regex.IsMatch(query, pattern) && filterContext != null)
        {
            foreach (var match in Regex.Matches(query, pattern))
            {
                var parameterName = Guid.NewGuid().ToString("N");
                results.Parameters.Add(new ReplaceResults.QueryParameter()
                {
                    Name = parameterName ?? "",
                    Value = match.ToString()
                });
                // For example "WHERE Id = {{Item.Id}}" becomes "WHERE Id = @" followed by a
                // 32-digit GUID. Replace rewrites every copy of a repeated placeholder on the
                // first match, so a later identical match adds a parameter the query no longer
                // names.
                query = query.Replace(match.ToString(), "@" + parameterName);
            }

            // Values are resolved only after all matches have been replaced.
            foreach (var item in results.Parameters)
            {
                item.Value = (string)(await filterContext.Process(item.Value, false));
            }
        }
        results.Query = query;
        return results;
    }

    /// <summary>
    /// Pairs the rewritten query text with the parameters its @ names refer to.
    /// </summary>
    public class ReplaceResults
    {
        public string Query { get; set; }
        public List<QueryParameter> Parameters { get; set; } = new List<QueryParameter>();

        public class QueryParameter
        {
            public string Name { get; set; }
            public string Value { get; set; }
        }
    }
}
