/*
 * Runs a SQL processor stage. It looks up the stage's data source and query in cached settings,
 * decrypts the connection string and resolves its placeholders, turns the query's placeholders
 * into SQL parameters, runs the query through Dapper and makes each result row into metadata.
 * Placeholder values come from a filter context built from the user profile, the item, the file,
 * the action and its frontends, earlier stages, context metadata and the page. Each run builds two
 * filter helpers: one that also sees decrypted password stores, used only on the connection
 * string, and one without them, used for query values.
 */
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata.Values;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;
using Dapper;
using PriraTor.WebApps.Metadata;
using System.Linq;
using System.Runtime.CompilerServices;

using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using System.Text.RegularExpressions;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors
{
    public class SqlQueryProcessorStageV2Executor : StageExecutorBase<SqlQueryStage>
    {
        private readonly IEncryptionHelper _encryptionHelper;
        private readonly SettingsManager _settingsManager;
        private readonly IProfileService _profileService;
        private readonly IActionLocator _actionLocator;
        private readonly IFileStorageService _fileStorage;
        private readonly IndexingReadContext _indexingReadModel;
        private readonly IPageLocator<IPage> _pageLocator;

        public SqlQueryProcessorStageV2Executor(SettingsManager settingsManager, IEncryptionHelper encryptionHelper, IProfileService profileService, IActionLocator actionLocator, IFileStorageService fileStorage, IndexingReadContext indexingReadModel, IPageLocator<IPage> pageLocator)
        {
            _settingsManager = settingsManager;
            _encryptionHelper = encryptionHelper;
            _profileService = profileService;
            _actionLocator = actionLocator;
            _fileStorage = fileStorage;
            _indexingReadModel = indexingReadModel;
            _pageLocator = pageLocator;
        }

        /// <summary>
        /// Set only by the second constructor, so it is null when the first constructor is used.
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// With the job's logger, which the scheduler's job scope hands in: the query is run through
        /// the form that takes it.
        /// </summary>
        public SqlQueryProcessorStageV2Executor(SettingsManager settingsManager, IEncryptionHelper encryptionHelper, IProfileService profileService, IActionLocator actionLocator, IFileStorageService fileStorage, IndexingReadContext indexingReadModel, IPageLocator<IPage> pageLocator, ILogger<SqlQueryProcessorStageV2Executor> logger)
            : this(settingsManager, encryptionHelper, profileService, actionLocator, fileStorage, indexingReadModel, pageLocator)
        {
            _logger = logger;
        }

        public override Task<ProcessorStageV2Result> Execute(SqlQueryStage configuration, ProcessorStageV2Context context, CancellationToken cancellationToken)
        {
            // With no injected logger, the stage logs to a no-op logger instead of dereferencing
            // null.
            return Execute(configuration, context, _logger ?? Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance, cancellationToken);
        }

        public override async Task<ProcessorStageV2Result> Execute(SqlQueryStage configuration, ProcessorStageV2Context context,
            ILogger logger, CancellationToken cancellationToken)
        {
            // The page is passed to both filter helpers, so placeholders can read page.id and
            // page.name.
            var page = _pageLocator.GetPage(context.PageId);
           
            // Both ids are matched against the cached settings lists. A missing data source or
            // query is logged and ends the stage with InvalidOperationException.
            var currentDataConnection = _settingsManager.Cached.ConnectionDataSources.FirstOrDefault(q => q.Id == configuration.DataSourceId as Guid?);
            var currentDataQuery = _settingsManager.Cached.ConnectionDataQueries.FirstOrDefault(q => q.Id == configuration.DataQueryId as Guid?);

            if (currentDataConnection == null || currentDataQuery == null)
            {
                logger.LogWarning("Unable to find either the sql stage data query or data source");
                throw new InvalidOperationException($"Failed to find Data Source with Id : {configuration.DataSourceId} or Data Query with Id : {configuration.DataQueryId}");
            }

            var query = currentDataQuery.Query;
            var connectionString = currentDataConnection.ConnectionString;

            // The check runs before decryption, so an empty stored value is rejected without
            // calling the decryptor.
            if (string.IsNullOrEmpty(connectionString))
            {
                logger.LogWarning("Connection string is blank or empty");
                throw new InvalidOperationException("Invalid connection string for Sql Stage");
            }

            // The stored string is decrypted first and only then run through the password-aware
            // filter helper, so placeholders inside the plain text can be filled with decrypted
            // password values.
            connectionString = _encryptionHelper.Decrypt(connectionString);
            var file = await _fileStorage.Get(context.FileId);
            var filterHelper = await GetFilterHelper(context, file, page: page);
            // Only this second helper is given passwords. Query parameters are resolved with the
            // first helper, so password store values are not offered to query placeholders.
            var connectionStringFilterHelper = await GetFilterHelper(context, file, true, page: page);

            connectionString = await connectionStringFilterHelper.Process(connectionString);

            // The connection is disposed when Execute returns or throws.
            await using var connection =
                new SqlConnection(connectionString);

            logger.LogInformation("Original query to run: {0}", query);
            // Placeholders become named SQL parameters instead of inline text. The returned object
            // holds the rewritten query and the resolved values.
            var replaceTask = await replacePlaceholdersWithParameters(query, filterHelper);

            logger.LogInformation("Query to run: {0}", query);

            await using var command = connection.CreateCommand();

            var parameterObject = new DynamicParameters();

            // Each resolved value is added under its generated name, which matches the @name that
            // the rewrite put into the query text.
            foreach (var parameter in replaceTask.Parameters)
            {
                logger.LogInformation("Adding parameter " + parameter.Name + " with value " + parameter.Value);
                parameterObject.Add(parameter.Name, parameter.Value);
            }

            await connection.OpenAsync();

            // Dapper's untyped QueryAsync returns row objects that can be enumerated as
            // column-name and value pairs, as the loop below does.
            var results = await connection.QueryAsync(replaceTask.Query, parameterObject);

            var metadata = new MetadataCollection();

            // With no rows, the metadata collection stays empty and the stage still returns a
            // normal result.
            if (results.Any())
            {
                logger.LogInformation("Executed query has a result. Parsing values.");
                var rowCount = 0;

                foreach (var row in results)
                {
                    // Rows are keyed by zero-based position. A two-row result gives collections
                    // "0" and "1", each holding one single item per column, with the value as a
                    // string or null when the column value is null.
                    var rowValue = new CollectionMetadataItem(rowCount.ToString());
                    foreach (KeyValuePair<string, object> kvp in row)
                    {
                        rowValue.Add(new SingleMetadataItem(kvp.Key, kvp.Value?.ToString()));
                    }

                    metadata.Add(rowValue);
                    rowCount++;
                }

                logger.LogInformation($"Parsed {rowCount} rows of results");
            }

            // Status is Index when the stage is configured to index, otherwise Continue. NextStage
            // stays default, and the stage alias names the result.
            return new ProcessorStageV2Result()
            {
                Metadata = metadata,
                Status = configuration.Index ? ResultStatus.Index : ResultStatus.Continue,
                NextStage = default,
                StageName = configuration.Alias
            };
        }

        /// <summary>
        /// Builds the placeholder context as one fixed chain. With a null file, AddFileMetadata
        /// receives null and no file path is added. Passwords are added only when asked for, and
        /// the page only when one is given.
        /// </summary>
        public async Task<FilterHelper> GetFilterHelper(ProcessorStageV2Context context, IFile file, bool includePasswords = false, IPage page = default)
        {
            var userProfile = await _profileService.GetSummary(context.UserId);
            // When no item matches the context's id, null is passed on to AddItem.
            var itemDto = await GetItem(context.ItemId);

            var filterContext = new FilterContextBuilderFactory().Default()
                .AddGlobalPlaceholders(_settingsManager)
                .AddUser(userProfile)
                .AddMetadata(context.Metadata)
                .AddFileMetadata(file?.Metadata)
                .AddFrontends(context.Frontends, getActionFrontends(context))
                .AddAction(_actionLocator.For(context.ActionId))
                .AddStages(context.Stages)
                .AddItem(itemDto);

            if (file != null)
                filterContext.AddFilePath(file.Subject.Name);

            if (includePasswords)
                filterContext.AddPasswords(getPasswords());

            if(page != null)
                filterContext.AddPage(page);

            return new FilterHelper(filterContext.Build());
        }

        private async Task<ItemDto> GetItem(Guid itemId)
        {
            // The item is read without change tracking, with its queue and file loaded. It returns
            // null when no item has the id.
            return await _indexingReadModel.Items
                .AsNoTracking()
                .Include(i => i.Queue)
                .Include(i => i.File)
                .FirstOrDefaultAsync(y => y.Id == itemId);
        }

        /// <summary>
        /// Store entries with an empty value are skipped. The rest are decrypted and exposed under
        /// the store's name, so a store named X yields a primitive X that holds the plaintext.
        /// </summary>
        public List<FilterPrimitive<string>> getPasswords()
        {
            var passwords = _settingsManager.Cached.ConnectionPasswordStores
                .Where(p => !string.IsNullOrEmpty(p.Value))
                .Select(y => new FilterPrimitive<string>(y.Name, _encryptionHelper.Decrypt(y.Value)))
                .ToList();

            return passwords;
        }

        /// <summary>
        /// Returns null when the locator finds no action for the id, and that null is then handed
        /// to AddFrontends.
        /// </summary>
        private IEnumerable<IFrontEnd> getActionFrontends(ProcessorStageV2Context context)
        {
            var action = _actionLocator.For(context.ActionId);
            return action?.Frontends;
        }

        /// <summary>
        /// The query comes back unchanged with no parameters when it is null, has no placeholder,
        /// or no filter helper is given.
        /// </summary>
        private async Task<ReplaceResults> replacePlaceholdersWithParameters(string query,
            FilterHelper filterContext)
        {
            var results = new ReplaceResults();

            // The match is lazy. In "a = {{x}} and b = {{y}}" it finds "{{x}}" and "{{y}}"
            // separately, not one span from the first {{ to the last }}.
            var placeholderRegex = "{{.+?}}";

            if (query != null && Regex.IsMatch(query, placeholderRegex))
            {
                if (filterContext != null)
                {
                    var regexMatches = Regex.Matches(query, placeholderRegex);

                    foreach (var regexMatch in regexMatches)
                    {
                        // Format "N" gives 32 hex digits with no hyphens. A new one is made for
                        // every match, so generated parameter names do not collide.
                        var guid = Guid.NewGuid().ToString("N");
                        results.Parameters.Add(new ReplaceResults.QueryParameter()
                        {
                            Name = guid ?? "",
                            Value = regexMatch.ToString()
                        });

                        // Replace rewrites every occurrence of the matched text. "WHERE Id =
                        // {{item.id}}" becomes "WHERE Id = @<name>", and the parameter keeps the
                        // raw "{{item.id}}" until the next loop resolves it.
                        query = query.Replace(regexMatch.ToString(), "@" + guid);
                    }
                    // Values are resolved through the filter helper only after every match has
                    // been rewritten, so the SQL text never contains substituted values.
                    foreach (var parameter in results.Parameters)
                    {
                        parameter.Value = await filterContext.Process(parameter.Value);
                    }
                }
            }

            results.Query = query;

            return results;
        }

        /// <summary>
        /// Parameters starts as an empty list, so callers can iterate it even when nothing was
        /// replaced.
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
}
