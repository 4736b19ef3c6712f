/*
 * Fills in default metadata values on a file during pre-processing, for the enabled fields of the
 * indexing page its queue belongs to. Execute loads the queue item, finds the page by queue type
 * and loads the file. It then walks the selected fields, skipping any that already have a metadata
 * record, and hands each to iterateField. That method picks a strategy by field type: a data or
 * placeholder lookup, a connector lookup, an integration search or browse, or a plain templated
 * default. Each strategy builds its own filter context from the item, the current metadata and the
 * global placeholders. Produced values are written back into the file metadata, and the repository
 * is committed only when at least one field changed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Fields.Integration;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Integrations;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Util.Query;
using PriraTor.IntegrationServices.Client;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using GetNodeChildrenResponse = PriraTor.IntegrationServices.Client.GetNodeChildrenResponse;
using GetNodeResponse = PriraTor.IntegrationServices.Client.GetNodeResponse;
using JsonSerializer = System.Text.Json.JsonSerializer;
using SearchResponse = PriraTor.IntegrationServices.Client.SearchResponse;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors
{
    /// <summary>
    /// Pre-processing stage executor bound to PopulateDefaultStage configuration; it never splits,
    /// indexes or runs externally, and always hands over to the next resolved stage.
    /// </summary>
    public class PopulateDefaultPreProcessingStageExecutor : PreProcessorStageExecutorBase<PopulateDefaultStage>
    {
        /// <summary>
        /// Resolves the stage that follows this one; used by both result builders.
        /// </summary>
        private readonly IStageResolverHelper _stageResolver;
        private readonly IndexingReadContext _readContext;
        /// <summary>
        /// Supplies the file whose Metadata collection is read and mutated, and commits those
        /// changes.
        /// </summary>
        private readonly IFileStorageRepository _fileRepository;
        private readonly IPageManagementService _pageManagement;
        private readonly ILogger<PopulateDefaultPreProcessingStageExecutor> _logger;
        /// <summary>
        /// Cached settings provide connection data queries, password stores and global placeholders
        /// for the filter contexts.
        /// </summary>
        private readonly SettingsManager _settingsManager;
        private readonly IntegrationProviderResolver _integrationProviderResolver;
        private readonly ISqlQueryService _sqlQueryService;
        private readonly IOdbcQueryService _odbcQueryService;
        private readonly IAuthorityQueryService _authorityQueryService;
        private readonly IEncryptionHelper _encryptionHelper;

        public PopulateDefaultPreProcessingStageExecutor(IStageResolverHelper stageResolver,
            IndexingReadContext readContext,
            IPageManagementService pageManagement,
            IFileStorageRepository fileRepository,
            ILogger<PopulateDefaultPreProcessingStageExecutor> logger, SettingsManager settingsManager, IntegrationProviderResolver integrationProviderResolver, ISqlQueryService sqlQueryService, IOdbcQueryService odbcQueryService, IAuthorityQueryService authorityQueryService, IEncryptionHelper encryptionHelper)
        {
            _stageResolver = stageResolver;
            _readContext = readContext;
            _pageManagement = pageManagement;
            _fileRepository = fileRepository;
            _logger = logger;
            _settingsManager = settingsManager;
            _integrationProviderResolver = integrationProviderResolver;
            _sqlQueryService = sqlQueryService;
            _odbcQueryService = odbcQueryService;
            _authorityQueryService = authorityQueryService;
            _encryptionHelper = encryptionHelper;
        }

        /// <summary>
        /// Loads the item with its Queue and File untracked, so the read model is only used for
        /// lookups and placeholder context. Writes go through the file repository instead. Errors
        /// in individual fields are logged and swallowed, so the result is success whether or not
        /// any field failed.
        /// </summary>
        public override async Task<PreProcessorStageExecutionResult> Execute(PreProcessorStageContext context, PopulateDefaultStage configuration, CancellationToken cancellationToken)
        {
            var item = await _readContext.Items
                .Include(dto => dto.Queue)
                .Include(dto => dto.File)
                .Where(y => y.Id == context.ItemId)
                .AsNoTracking()
                .FirstOrDefaultAsync(cancellationToken);

            // The page is matched by the item's queue type id; the first indexing page listing
            // that queue type wins.
            var page = getPage(item.Queue.TypeId);

            if (page == null)
            {
                _logger.LogWarning("Unable to find page that the item belongs to");
                // A missing page ends the stage as a skip rather than an error, still carrying the
                // next stage so the pipeline moves on.
                return skipResult(context);
            }

            var file = _fileRepository.Get(context.FileId);

            var hasChangedMetadata = false;
            
            // Disabled fields never receive defaults, even when AllFields is set or the field is
            // named in the configuration.
            var fields = page.Fields.Where(y => !y.Disabled);
            if (!configuration.AllFields)
            {
                // Names in the configuration are matched exactly against FieldName. Processing
                // order follows the page's field order, not the configured list, and unknown names
                // are ignored.
                fields = fields.Where(y => configuration.Fields.Contains(y.FieldName));
                
                _logger.LogInformation("Populating defaults for {0}", string.Join(", ", fields));
            }
            
            foreach (var field in fields)
            {
                // Any existing record with the field's name blocks the default, whatever its
                // value, so defaults never overwrite earlier data.
                if (file.Metadata.Any(y=> y.Id == field.FieldName))
                {
                    _logger.LogInformation("Skipping field {0} as it has an existing metadata record", field.FieldName);
                    continue;
                }
                
                // Each field has its own try block, so an exception from a query, an integration
                // status check or enum parsing only loses that field's default.
                try
                {
                    // A null result means the field's strategy produced no value; the field is
                    // left untouched and does not count as a change.
                    var metadataItem = await iterateField(field, file, context, item);
                    
                    if (metadataItem == null)
                        continue;

                    // Tags the value with the configured stage name and this executor's type name,
                    // so later consumers can tell where the default came from.
                    metadataItem.Attributes.Add(new MetaDataItemAttribute("source", configuration.Name));
                    metadataItem.Attributes.Add(new MetaDataItemAttribute("sourceType", nameof(PopulateDefaultPreProcessingStageExecutor)));
                    
                    hasChangedMetadata = true;
                    
                    // Stored under the field name, the same key the existing-record check above
                    // looks for.
                    file.Metadata[field.FieldName] = metadataItem;
                    
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "An error occurred while executing field default value logic. Continuing");
                }
            }

            // Commit runs only when at least one field received a value, so a run with only skips
            // or failures causes no database write.
            if (hasChangedMetadata)
            {
                _logger.LogInformation("Metadata has been changed. Saving changes to database");
                await _fileRepository.Commit();
            }
            else
            {
                _logger.LogInformation("No changes were made to file metadata");
            }

            return successResult(context);
        }

        /// <summary>
        /// Dispatches on the field's runtime type. Cases are tested top to bottom, so a field
        /// matching several patterns takes the first. Every path that does not return a built item
        /// falls through to a null result.
        /// </summary>
        private async Task<IMetaDataItem> iterateField(Field field, FileManagement.IFile file, PreProcessorStageContext context, ItemDto item)
        {
            _logger.LogInformation("Executing default logic for field {0} - type: {1}", field.FieldName, field.GetType().Name);

            switch (field)
            {
                case LookupField lookup:
                {
                    _logger.LogInformation("Handling lookup for field {0}", lookup.FieldName);
                    // The same filter context feeds the lookup query and any later placeholder
                    // processing of the result or default value.
                    var filter = getFilter(file.Metadata, field, item);
                    var fieldHelper = new FilterHelper(filter.Build(), null);
                    var result = await runLookup(lookup, file, item, filter);

                    // Both "no value" outcomes land in the else branch. That covers an empty
                    // string from parseDataTable (zero or several rows) and null from an
                    // unrecognised provider.
                    if (!string.IsNullOrEmpty(result))
                    {
                        // When enabled, the looked-up text is itself treated as a template and
                        // processed against the same context.
                        if (lookup.EvaluateResultPlaceholders)
                        {
                            result = await fieldHelper.Process(result, false);
                        }

                        return new SingleMetadataItem(field.FieldName, result, null);
                    }
                    else
                    {
                        // With no lookup result and no DefaultValue, the case breaks and the field
                        // stays unset.
                        if (!string.IsNullOrEmpty(lookup.DefaultValue))
                        {
                            var processed = await fieldHelper.Process(lookup.DefaultValue, false);
                            
                            return new SingleMetadataItem(field.FieldName, processed, null);
                        }
                    }

                    break;
                }
                case ConnectorLookupField connectorLookup:
                    // Connector lookups take neither a default value nor placeholder
                    // post-processing; only the integration result is used.
                    return await handleLookupIntegration(connectorLookup, file, item);
                case IntegrationFindField integrationFind:
                {
                    // Search wins when DefaultView is "search" or browsing is disabled. So
                    // DefaultView "browse" with browse disabled still searches.
                    if (integrationFind.DefaultView == "search" || !integrationFind.Browse.Enabled)
                    {
                        _logger.LogInformation("Handling integration search for field {0}", integrationFind.FieldName);
                        return await handleSearchIntegration(integrationFind, file, item);
                    }

                    // Reached only with browse enabled. If DefaultView is neither "search" nor
                    // "browse" and search is also enabled, neither branch runs and the field gets
                    // no value.
                    if (integrationFind.DefaultView == "browse" || !integrationFind.Search.Enabled)
                    {
                        _logger.LogInformation("Handling integration browse for field {0}", integrationFind.FieldName);
                        return await handleBrowseIntegration(integrationFind, file, item);
                    }

                    break;
                }
                // Any other custom field only gets its DefaultValue, processed as a template
                // against the item and metadata.
                case CustomField otherField:
                {
                    var filter = getFilter(file.Metadata, field, item);

                    var fieldHelper = new FilterHelper(filter.Build(), null);
                    
                    if (!string.IsNullOrEmpty(otherField.DefaultValue))
                    {
                        var processed = await fieldHelper.Process(otherField.DefaultValue, false);
                        return new SingleMetadataItem(field.FieldName, processed, null);
                    }
                    
                    break;
                }
                // Fields outside the handled types get a warning and no value.
                default:
                    _logger.LogWarning("Unsupported default field type");
                    break;
            }

            return null;
        }

        /// <summary>
        /// ProviderName selects the backend. The two database providers and the authority service
        /// return a DataTable, which is flattened to one string and disposed by the using
        /// declaration. Any other provider name yields null.
        /// </summary>
        private async Task<string> runLookup(LookupField field, FileManagement.IFile file, ItemDto item, FilterContextBuilder filterContext)
        {
            _logger.LogDebug("Running lookup for field: [\"{0}\"]  - id: {1}", field.ProviderName, field.FieldName);

            switch (field.ProviderName)
            {
                case "System.Data.Odbc":
                {
                    using var result = await _odbcQueryService.ExecuteQuery(field.DataSourceId, field.DataQueryId, filterContext);
                    return await parseDataTable(result, field);
                }
                case "System.Data.SqlClient":
                {
                    using var result = await _sqlQueryService.ExecuteQuery(field.DataSourceId, field.DataQueryId, filterContext);
                    return await parseDataTable(result, field);
                }
                case "Authority.Server":
                {
                    // The authority service takes no data source id, only the query id and filter
                    // context.
                    using var result = await _authorityQueryService.ExecuteQuery(field.DataQueryId, filterContext);
                    return await parseDataTable(result, field);
                }
                // This provider runs no external query; the stored query text is processed as a
                // placeholder template instead.
                case "PriraTor.WebApps.Placeholder":
                    return await runPlaceholderLookup(field, filterContext);
            }

            return null;
        }
        
        /// <summary>
        /// Only a table with exactly one row produces a value. Null, empty or multi-row tables all
        /// return an empty string, which the caller treats as "no result".
        /// </summary>
        private async Task<string> parseDataTable(DataTable table, LookupField field)
        {
            if (table == null || table.Rows.Count == 0)
            {
                return string.Empty;
            }

            if (table.Rows.Count > 1)
            {
                return string.Empty;
            }
            
            // Cells are turned into text in column order, with null cells becoming empty strings.
            // For example, a row ("A", null, 5) with the default delimiter becomes "A |  | 5".
            var processedArgs = table.Rows[0].ItemArray.Select(item => (item?.ToString()) ?? string.Empty);

                
            // Used when the field sets no delimiter of its own.
            var delimiter = " | ";
            
            if (!string.IsNullOrEmpty(field.Delimiter))
            {
                delimiter = field.Delimiter;
            }

            return string.Join(delimiter, processedArgs);
        }

        /// <summary>
        /// Looks up the data query by id in the cached settings and processes its text against the
        /// filter context. An unknown id falls back to an empty query string.
        /// </summary>
        private async Task<string> runPlaceholderLookup(LookupField field, FilterContextBuilder filterBuilder)
        {

            var query = _settingsManager.Cached.ConnectionDataQueries
                .FirstOrDefault(y => y.Id == field.DataQueryId)?.Query ?? string.Empty;
            
            _logger.LogDebug("Query to run: {0}", query);

            var filterHelper = new FilterHelper(filterBuilder.Build(), null);

            return await filterHelper.Process(query, false);
        }

        /// <summary>
        /// Builds two contexts for the integration: one without passwords and one with decrypted
        /// password placeholders, passed separately as context and contextWithPasswords. Settings
        /// are left null because callers pass mapped settings directly to each action.
        /// </summary>
        private IntegrationOptions getIntegrationOptions(Field field, FileManagement.IFile file, ItemDto item)
        {
            var filter = getFilter(file.Metadata, field, item);
            var filterWithPasswords = getFilter(file.Metadata, field, item, true);
            // Each call creates a default client authorisation; no per-field credentials are
            // applied.
            var authorisation = ClientAuthorisationFactory.CreateDefault();

            return new IntegrationOptions(
                context: filter.Build(),
                clientAuthorisation: authorisation,
                settings: null,
                contextWithPasswords: filterWithPasswords.Build()
            );
        }

        /// <summary>
        /// Copies saved settings into a key/value map. Only non-blank values that contain filter
        /// placeholders are processed, so plain values pass through unchanged. Dictionary.Add
        /// throws on a duplicate key, which ends the field's default inside Execute's catch.
        /// </summary>
        public static async Task<IDictionary<string, string>> mapIntegrationSettings(IEnumerable<SavedSetting> settings, IFilterContext filter)
        {
            var mapped = new Dictionary<string, string>();

            FilterHelper filterHelper = null;
            
            foreach (var setting in settings)
            {
                if (!setting.Value.IsNullOrWhitespace() && FilterHelper.ContainsFilters(setting.Value))
                {
                    // The helper is created on first need and reused, so lists without
                    // placeholders never build one.
                    filterHelper ??= new FilterHelper(filter);
                    
                    mapped.Add(setting.Key, await filterHelper.Process(setting.Value, false));
                }
                else
                {
                    mapped.Add(setting.Key, setting.Value);
                }
            }

            return mapped;
        }

        /// <summary>
        /// Runs a connector lookup action. Settings are resolved against the password-free context,
        /// while the action provider receives the options carrying the password context.
        /// </summary>
        private async Task<IMetaDataItem> handleLookupIntegration(ConnectorLookupField field, FileManagement.IFile file, ItemDto item)
        {
            if (!field.ConnectorSource.HasValue)
            {
                _logger.LogWarning("Integration lookup field {0} doesn't have an integration configured. Skipping", field.FieldName);
                return null;
            }

            var instanceId = field.ConnectorSource.Value;
            var filter = getFilter(file.Metadata, field, item, false);
            var filterHelper = new FilterHelper(filter.Build());

            var mappedSettings = await mapIntegrationSettings(field.Settings, filter.Build());
            var filterOptions = getIntegrationOptions(field, file, item);

            var providerInstance = await _integrationProviderResolver.ForInstance(instanceId);
            var result = await providerInstance.LookupActions.CreateActionProvider(field.IntegrationAction, filterOptions).ExecuteLookup(mappedSettings);
            
            // A non-success status is raised here and ends up in the per-field catch in Execute.
            IntegrationThrowHelper.ThrowIfNotSuccess(result.StatusCode, result.Errors);
            
            // Null values make the null-conditional Count yield null, which is not 1. So no
            // values, zero values and several values all skip the field.
            if (result.Values?.Count() != 1)
            {
                _logger.LogInformation("Lookup didn't return a single result. Skipping setting value");
                return null;
            }

            var value = result.Values.FirstOrDefault();

            // The looked-up value becomes the metadata Value and the field's DisplayName its Name;
            // no display attribute is added here.
            return new SingleMetadataItem(field.FieldName, null)
            {
                Name = field.DisplayName,
                Value = value.Value
            };
        }

        /// <summary>
        /// Browses from the default container: the node's details are fetched first, then its
        /// children, and exactly one child must come back for a value to be set.
        /// </summary>
        private async Task<IMetaDataItem> handleBrowseIntegration(IntegrationFindField field, FileManagement.IFile file, ItemDto item)
        {
            if (!field.IntegrationId.HasValue)
            {
                _logger.LogWarning("Integration field {0} doesn't have an integration configured. Skipping", field.FieldName);
                return null;
            }

            var instanceId = field.IntegrationId.Value;
            var filterOptions = getIntegrationOptions(field, file, item);
            
            

            var filter = getFilter(file.Metadata, field, item);
            var filterHelper = new FilterHelper(filter.Build());

            var mappedSettings = await mapIntegrationSettings(field.Browse.Settings, filter.Build());
            
            // May be null when no default container is configured; that null is passed on to
            // GetNodeDetails as is.
            var nodeId = await getDefaultNode(field, filterHelper);
            
            var providerInstance = await _integrationProviderResolver.ForInstance(instanceId);
            var actionProvider = providerInstance.BrowseActions.CreateActionProvider(field.Browse.ActionId, filterOptions);
            
            var nodeResult = await actionProvider.GetNodeDetails(mappedSettings, nodeId);
          
            IntegrationThrowHelper.ThrowIfNotSuccess(nodeResult.StatusCode, nodeResult.Errors);
            
            // Children are requested for the id the provider reported for the node, not the
            // configured container text.
            var result = await actionProvider.GetNodeChildren(mappedSettings, nodeResult?.Node?.Id);
            
            IntegrationThrowHelper.ThrowIfNotSuccess(result.StatusCode, result.Errors);
            
           
            // As with lookups, a null, empty or multi-child response leaves the field unset.
            if (result.Children?.Count() != 1)
            {
                _logger.LogInformation("Integration browse didn't return a single result. Skipping setting value");
                return null;
            }

            var value = result.Children.FirstOrDefault();

            // The child's Id is stored as the value, and its Name is kept in a "display" attribute
            // for presentation.
            return new SingleMetadataItem(field.FieldName, null)
            {
                Name = field.DisplayName,
                Value = value.Id,
                Attributes = new List<IMetaDataItemAttribute>
                {
                    new MetaDataItemAttribute("display", value.Name)
                }
            };
        }

        /// <summary>
        /// Resolves the browse start node by processing DefaultContainer as a template. If
        /// processing gives blank text, the raw configured value is kept, so null is returned only
        /// when no container is configured.
        /// </summary>
        private async Task<string> getDefaultNode(IntegrationFindField field, FilterHelper filterHelper)
        {
            _logger.LogDebug("node not provided, checking to see if default container configured");
            var defaultContainerFiltered = await filterHelper.Process(field.Browse?.DefaultContainer, false).ConfigureAwait(false);
            var nodeId = field.Browse?.DefaultContainer;
            if(!defaultContainerFiltered.IsNullOrWhitespace())
            {
                nodeId = defaultContainerFiltered;
            }

            if (nodeId == null)
            {
                _logger.LogDebug("No default node configured");
                return null;
            }
            
            _logger.LogDebug("Using default container {nodeId}", nodeId);
            return nodeId;
        }

        /// <summary>
        /// Runs a search with the field's default constraints, after resolving placeholders in
        /// settings and constraint values. Exactly one result must come back for a value to be set.
        /// </summary>
        private async Task<IMetaDataItem> handleSearchIntegration(IntegrationFindField field, FileManagement.IFile file, ItemDto item)
        {
            if (!field.IntegrationId.HasValue)
            {
                _logger.LogWarning("Integration field {0} doesn't have an integration configured. Skipping", field.FieldName);
                return null;
            }

            var instanceId = field.IntegrationId.Value;
            
            var filterOptions = getIntegrationOptions(field, file, item);
           
            var providerInstance = await _integrationProviderResolver.ForInstance(instanceId);
            var searchProvider = providerInstance.SearchActions.CreateActionProvider(field.Search.ActionId, filterOptions);

            var filter = getFilter(file.Metadata, field, item);
            var filterHelper = new FilterHelper(filter.Build());
            
            // Select is lazy, so placeholder values and operators are evaluated only when the
            // provider enumerates the constraints. An operator such as "a-b" is parsed as "ab";
            // Enum.Parse without ignoreCase is case-sensitive and throws if no member matches.
            var constraints = field.Search.Display.DefaultConstraints.Constraints.Select(c => new SearchConstraint
            {
                FieldId = c.Property,
                Operator = (FilterOperators) Enum.Parse(typeof(FilterOperators), c.Operator.Replace("-", "")),
                Value = filterHelper.Process(c.Placeholder, false).Result
            });
            // Constraints are sent with no logical operator combining them.
            var logicalOperator = LogicalOperators.None;
            var typeId = field.Search.Display.DefaultConstraints.Type;

            var mappedSettings = await mapIntegrationSettings(field.Search.Settings, filter.Build());

            // Without a configured search type, the provider's first reported type is used.
            if (typeId == null)
            {
                var searchTypeResult = await searchProvider.GetSearchTypes(mappedSettings);
                IntegrationThrowHelper.ThrowIfNotSuccess(searchTypeResult.StatusCode, searchTypeResult.Errors);

                typeId = searchTypeResult.SearchTypes.FirstOrDefault()?.Id;
            }

            // Reached when the provider lists no search types; the exception is logged per field
            // by Execute.
            if (typeId == null)
            {
                throw new InvalidOperationException("Unable to find search type");
            }
            
            var result = await searchProvider.ExecuteSearch(mappedSettings, constraints, logicalOperator, typeId);
            
            IntegrationThrowHelper.ThrowIfNotSuccess(result.StatusCode, result.Errors);

            // A null, empty or multi-result response leaves the field unset.
            if (result.Results?.Count() != 1)
            {
                _logger.LogInformation("Integration search didn't return a single result. Skipping setting value");
                return null;
            }

            var value = result.Results.FirstOrDefault();

            return new SingleMetadataItem(field.FieldName, null)
            {
                Name = field.DisplayName,
                Value = value.Id,
                Attributes = new List<IMetaDataItemAttribute>
                {
                    new MetaDataItemAttribute("display", value.Name)
                }
            };
        }

        /// <summary>
        /// Decrypts every password store that has a value and exposes it as a named placeholder;
        /// stores with empty values are left out.
        /// </summary>
        private List<FilterPrimitive<string>> getPasswords()
        {
            return _settingsManager.Cached.ConnectionPasswordStores
                .Where(p => !string.IsNullOrEmpty(p.Value))
                .Select(y => new FilterPrimitive<string>(
                    name: y.Name,
                    value: _encryptionHelper.Decrypt(y.Value),
                    type: null))
                .ToList();
        }

        /// <summary>
        /// Builds a fresh context on every call, from the item, the file metadata, global
        /// placeholders and the current field's value. Passwords are added only when requested,
        /// which only the integration options path does.
        /// </summary>
        private FilterContextBuilder getFilter(IMetadataCollection metadata, Field currentField, ItemDto item, bool includePasswords = false)
        {
            var factory = new FilterContextBuilderFactory();

            var builder = factory.Default();
            builder.AddItem(item);
            builder.AddFileMetadata(metadata);
            builder.AddMetadata(metadata);
            builder.AddGlobalPlaceholders(_settingsManager);
            builder.AddCurrentFieldValue(metadata, currentField.FieldName);

            if (includePasswords)
            {
                builder.AddPasswords(getPasswords());
            }

            return builder;
        }

        /// <summary>
        /// Marks the stage as skipped but not failed, while still naming the next stage.
        /// </summary>
        internal PreProcessorStageExecutionResult skipResult(PreProcessorStageContext context)
        {
            return new PreProcessorStageExecutionResult(context.JobId)
            {
                External = false,
                IsError = false,
                IsIndexed = false,
                IsSkip = true,
                NextStage = getNextStage(context),
                Splits = false
            };
        }

        /// <summary>
        /// Differs from skipResult only in IsSkip being false.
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

        /// <summary>
        /// Scans every managed page, returning null when no indexing page lists the queue type.
        /// </summary>
        private IIndexingPage getPage(Guid queueType)
        {
            return _pageManagement.GetPages().OfType<IIndexingPage>().FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == queueType));
        }

        private Guid? getNextStage(PreProcessorStageContext context)
        {
            return _stageResolver.GetNextStage(context, false);
        }
    }
}
