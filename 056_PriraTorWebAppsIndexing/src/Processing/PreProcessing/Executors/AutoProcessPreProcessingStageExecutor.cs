/*
 * Decides whether a queued item can be auto-processed by the page action set on an
 * AutoProcessStage. Execute loads the item with its queue and file, finds the indexing page whose
 * queue types include the queue's type, and looks up the configured action on that page. If the
 * action requires validation, every enabled page field is checked against the stored file
 * metadata. A failure either throws or returns a skip result that names the next stage; a pass
 * returns a result carrying the action id. Field checks recurse into grid rows, run each enabled
 * rule (required, regex, external query, confidence), then may apply the stage's minimum
 * confidence level.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Administration.Validation.Fields;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Util.Query;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;

public class AutoProcessPreProcessingStageExecutor : PreProcessorStageExecutorBase<AutoProcessStage>
{
    /// <summary>
    /// Services and settings used during validation; all are supplied through the constructor and
    /// never reassigned.
    /// </summary>
    private readonly IStageResolverHelper _stageResolver;
    private readonly IndexingReadContext _readContext;
    private readonly IFileStorageRepository _fileRepository;
    private readonly IPageManagementService _pageManagement;
    private readonly ILogger<AutoProcessPreProcessingStageExecutor> _logger;
    private readonly SettingsManager _settingsManager;
    private readonly ISqlQueryService _sqlQueryService;
    private readonly IOdbcQueryService _odbcQueryService;
    private readonly IAuthorityQueryService _authorityQueryService;

    public AutoProcessPreProcessingStageExecutor(
        IStageResolverHelper stageResolver,
        IndexingReadContext readContext,
        IPageManagementService pageManagement,
        IFileStorageRepository fileRepository,
        ILogger<AutoProcessPreProcessingStageExecutor> logger,
        ISqlQueryService sqlQueryService,
        IOdbcQueryService odbcQueryService,
        IAuthorityQueryService authorityQueryService,
        SettingsManager settingsManager)
    {
        _stageResolver = stageResolver;
        _readContext = readContext;
        _pageManagement = pageManagement;
        _fileRepository = fileRepository;
        _logger = logger;
        _sqlQueryService = sqlQueryService;
        _odbcQueryService = odbcQueryService;
        _authorityQueryService = authorityQueryService;
        _settingsManager = settingsManager;
    }

    public override async Task<PreProcessorStageExecutionResult> Execute(
        PreProcessorStageContext context,
        AutoProcessStage configuration,
        CancellationToken cancellationToken)
    {
        // Queue and File are included so Queue.TypeId is available for the page lookup below; the
        // entity is read without change tracking.
        var item = await _readContext.Items.Include(x => x.Queue).Include(x => x.File).Where(y => y.Id == context.ItemId)
            .AsNoTracking().FirstOrDefaultAsync();

        //Validation checks

        if (!configuration.ActionId.HasValue)
        {
            _logger.LogWarning("No process action configured. Skipping");
            return skipResult(context);
        }

        // The page is matched by the item's queue type, so each exit below returns a skip result
        // with no action run.
        var page = getPage(item.Queue.TypeId);
        if (page == null)
        {
            _logger.LogWarning("Unable to find page that the item belongs to");
            return skipResult(context);
        }

        // The configured action must exist on the page found above; an id from another page leads
        // to a skip.
        var action = page.Actions.Where(y => y.Id == configuration.ActionId).FirstOrDefault();
        if (action == null)
        {
            _logger.LogWarning("Unable to find action on the page");
            return skipResult(context);
        }

        // Actions that don't require validation go straight to the success result without reading
        // file metadata.
        if (action.RequireValidation)
        {
            var isItemValid = await validateItem(page, context.FileId, configuration);
            if (!isItemValid)
            {
                // FailOnValidationIssue chooses between surfacing the failure as an exception from
                // the stage and quietly skipping to the next stage.
                if (configuration.FailOnValidationIssue)
                {
                    _logger.LogWarning("Item failed validation. Fail on validation is enabled. Throwing exception");
                    throw new Exception("Stage has failed validation");
                }

                _logger.LogWarning("Item failed validation. Skipping");
                return skipResult(context);
            }
        }

        _logger.LogInformation("Item has passed validation/validation is not required. Processing action. name: {0}, id: {1}", action.Name, action.Id);
        // Short circuit to success result and go to the next stage
        return successResult(context, configuration.ActionId.Value);
    }

    #region private

    /// <summary>
    /// Loads the file from storage and checks each enabled page field in page order, stopping at
    /// the first failure; disabled fields are never checked. A file with null or empty metadata
    /// fails before any field is examined.
    /// </summary>
    private async Task<bool> validateItem(IIndexingPage page, Guid fileId, AutoProcessStage configuration)
    {
        var file = _fileRepository.Get(fileId);
        if (file.Metadata == null || !file.Metadata.Any())
        {
            _logger.LogWarning("Unable to run validation on file. Metadata collection is null/empty.");
            return false;
        }

        // iterate through each field and populate the metadata
        foreach (var field in page.Fields
                     .Where(y => !y.Disabled))
        {
            var result = await validateMetadata(field, file, configuration);
            if (!result)
            {
                _logger.LogWarning("Failed validation on field \"{0}\". Skipping auto process", field.FieldName);
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Validates one field. For top-level fields gridName and gridRow are null; the grid branch
    /// calls back in with them set so each column is read from a specific row.
    /// </summary>
    private async Task<bool> validateMetadata(
        Field field,
        IFile file,
        AutoProcessStage configuration,
        string? gridName = null,
        int? gridRow = null)
    {
        // validating grid fields
        if (field is IGridField gridField)
        {
            // A grid with no metadata, or metadata that isn't a collection, counts as valid, so
            // its columns and row limits are not checked.
            var gridItem = file.Metadata[gridField.FieldName];
            if (gridItem == null || gridItem is not CollectionMetadataItem)
            {
                _logger.LogDebug("Grid has no metadata with it or invalid metadata type");
                return true;
            }

            var test = gridItem as CollectionMetadataItem;

            // check min grid rows
            if (field is GridField g && g.MinRows > 0 && test.Count < g.MinRows)
            {
                _logger.LogWarning("Grid field {0} failed minimum row validation. Minimum rows:{1}, populated rows: {2}",
                    gridField.FieldName, g.MinRows, test.Count());
                return false;
            }

            // check max grid rows
            if (field is GridField gg && gg.MaxRows > 0 && test.Count > gg.MaxRows)
            {
                _logger.LogWarning("Grid field {0} failed maximum row validation. Maximum rows:{1}, populated rows: {2}",
                    gridField.FieldName, gg.MaxRows, test.Count());
                return false;
            }

            // Row numbers are 1-based and turned into a zero-based index where the column value is
            // read, as ElementAt(gridRow - 1).
            var index = 1;

            // Go through each row and validate that row
            foreach (var item in test)
            {
                // Go through each field and validate the metadata
                foreach (var col in gridField.Columns.Where(y => !y.Disabled))
                {
                    var res = await validateMetadata(col, file, configuration, gridField.FieldName, index);
                    if (!res)
                    {
                        _logger.LogWarning("Grid field \"{0}\" failed validation on row \"{1}\", column: \"{2}\".",
                            gridField.FieldName, index, col.FieldName);
                        return false;
                    }
                }

                index++;
            }

            // Grid fields return here, so the stage's minimum confidence level is applied to their
            // columns through the recursion but not to the grid field itself.
            return true;
        }

        IMetaDataItem? fieldMetadata;
        // A set gridName means this field is a column: the grid collection is read, then the row
        // as an object item, then the column by field name.
        if (!string.IsNullOrEmpty(gridName))
        {
            // Get grid as metadata collection
            var gridFieldMetadata = file.Metadata[gridName] as CollectionMetadataItem;

            // Check whether the row exists
            if (gridFieldMetadata!.Count < gridRow)
            {
                // A row number beyond the grid's row count fails, e.g. row 3 when the grid holds
                // two rows.
                return false;
            }

            // Get the row as an object metadata
            var gridColumnMetadata = gridFieldMetadata.ElementAt(gridRow.Value - 1) as ObjectMetadataItem;
            fieldMetadata = gridColumnMetadata![field.FieldName];
        }
        else
        {
            fieldMetadata = file.Metadata[field.FieldName];
        }

        // Field rules run first; any failing rule ends validation for this field before confidence
        // is considered.
        var result = await iterateValidators(field, fieldMetadata, file);
        if (!result)
        {
            return false;
        }

        // Check whether the field has an enabled confidence validation. If not and a minimum confidence level is set on the stage, the confidence level is validated here.
        // This happens after the other validations because the Grid field validation happens above.
        var hasFieldValidations =
            field.FieldValidationSettings?.Rules?.Any(y => y.Enabled && y is ConfidenceFieldValidation);
        // The stage-wide minimum applies only when it is above zero and the field has no enabled
        // confidence rule; a field with no validation settings counts as having none.
        var minConfidenceLevel = configuration.MinimumConfidenceLevel;
        if (minConfidenceLevel > 0 && hasFieldValidations != true) // Validating the min confidence level.
        {
            var res = validateConfidence(field, minConfidenceLevel.Value, fieldMetadata);
            // A null result, meaning no metadata or no confidence attribute, passes; only an
            // unparseable or too-low confidence fails.
            return res.GetValueOrDefault() || !res.HasValue;
        }

        return result;
    }

    /// <summary>
    /// Returns three states: null when there is nothing to check, false when the attribute can't be
    /// parsed or is below the minimum, true otherwise. The attribute key is matched as "Confidence"
    /// or "confidence" only.
    /// </summary>
    private bool? validateConfidence(Field field, decimal minimumConfidenceLevel, IMetaDataItem? fieldMetadata)
    {
        if (fieldMetadata == null)
        {
            _logger.LogDebug("No metadata info found for field \"{0}\"", field.FieldName);
            return null;
        }

        var confidenceMetadata = fieldMetadata.Attributes.FirstOrDefault(y => y.Key == "Confidence" || y.Key == "confidence");
        if (confidenceMetadata == null || string.IsNullOrEmpty(confidenceMetadata.Value))
        {
            _logger.LogDebug("No confidence info found for field \"{0}\"", field.FieldName);
            return null;
        }

        // decimal.TryParse without a format provider uses the current culture, so the decimal
        // separator depends on the host settings.
        if (!decimal.TryParse(confidenceMetadata.Value, out var confidenceMetadataValue))
        {
            _logger.LogWarning("Unable to parse confidence value: \"{0}\" for field \"{1}\"", confidenceMetadata.Value, field.FieldName);
            return false;
        }

        // The stored confidence is scaled by 100 before comparison: 0.85 becomes 85 and passes a
        // minimum of 80, while 0.75 becomes 75 and fails.
        var res = confidenceMetadataValue * 100 >= minimumConfidenceLevel;
        if (!res)
        {
            _logger.LogWarning("Field {0} failed confidence level requirement. Confidence level: {1}, Minimum confidence level: {2}", field.FieldName, confidenceMetadataValue * 100, minimumConfidenceLevel);
        }

        return res;
    }

    /// <summary>
    /// Runs the field's enabled rules in order and returns false at the first failing one; a field
    /// without a rule list passes.
    /// </summary>
    private async Task<bool> iterateValidators(Field field, IMetaDataItem? currentFieldMetadata, IFile file)
    {
        if (field.FieldValidationSettings?.Rules == null)
        {
            _logger.LogInformation("Validation passed for field: [\"{0}\"]", field.FieldName);
            return true;
        }

        // Go through each validator and validate
        foreach (var validator in field.FieldValidationSettings?.Rules?.Where(y => y.Enabled)!)
        {
            _logger.LogInformation(
                "Running validation for field: [\"{0}\"] validatorName: {1} validatorType: {2} validatorId: {3}", field.FieldName, validator.Name,
                validator.TypeId, validator.Id);
            bool result;
            switch (validator)
            {
                // Required passes only when a non-blank value can be extracted from the metadata.
                case RequiredFieldValidation:
                    result = validateItemMetadata(currentFieldMetadata);
                    break;
                // Regex uses the same extraction and then requires a non-blank match.
                case RegexFieldValidation regexFieldValidation:
                    result = validateItemMetadata(currentFieldMetadata, regexFieldValidation.Regex);
                    break;
                case QueryFieldValidation queryFieldValidation:
                    // The query rule builds its filter from the whole file metadata and the field
                    // name, not from the grid row value passed in here.
                    result = await validateQuery(queryFieldValidation, field, file);
                    break;
                case ConfidenceFieldValidation confidenceFieldValidation:
                    var res = validateConfidence(field, confidenceFieldValidation.MinimumConfidenceLevel,
                        currentFieldMetadata);
                    // A null result means there was nothing to check, so the rule's own
                    // SkipIfNoConfidenceLevel setting decides. validateConfidence returns null
                    // when metadata or the attribute is missing.
                    result = res == null ? confidenceFieldValidation.SkipIfNoConfidenceLevel : res.GetValueOrDefault();
                    break;
                default:
                    // Custom validators are not evaluated here and are treated as passed
                    result = true;
                    break;
            }

            //if false -> exit
            if (!result)
            {
                _logger.LogInformation("Validation failed for field: [\"{0}\"] validatorName: {1} validatorType: {2}", field.FieldName, validator.Name,
                    validator.TypeId);
                return result;
            }
        }

        _logger.LogInformation("Validation passed for field: [\"{0}\"]", field.FieldName);
        return true;
    }

    /// <summary>
    /// The provider string picks the query service; any unrecognised provider fails the rule. The
    /// authority service takes only the query id, not a data source id.
    /// </summary>
    private async Task<bool> validateQuery(QueryFieldValidation validator, Field field, IFile file)
    {
        var filter = getFilter(file.Metadata, field);
        _logger.LogDebug("Validation query validator with provider: [\"{0}\"]  - id: {1}", validator.Provider, validator.Id);
        switch (validator.Provider)
        {
            case "System.Data.Odbc":
                // get query data
                using (var odbcTable = await _odbcQueryService.ExecuteQuery(validator.DataSourceId, validator.DataQueryId, filter))
                {
                    // get result
                    return await parseDataTable(odbcTable);
                }

            case "System.Data.SqlClient":
                // get query data
                using (var sqlTable = await _sqlQueryService.ExecuteQuery(validator.DataSourceId, validator.DataQueryId, filter))
                {
                    //get result
                    return await parseDataTable(sqlTable);
                }

            case "Authority.Server":
                using (var authorityTable = await _authorityQueryService.ExecuteQuery(validator.DataQueryId, filter))
                {
                    return await parseDataTable(authorityTable);
                }

            case "PriraTor.WebApps.Placeholder":
                return await runPlaceholderLookup(validator, filter);

            default:
                return false;
        }
    }

    /// <summary>
    /// Reduces a query result to pass or fail: no rows fails; more than one column passes;
    /// otherwise the first cell decides.
    /// </summary>
    private async Task<bool> parseDataTable(DataTable table)
    {
        _logger.LogDebug("Parsing data table result");
        if (table.Rows.Count == 0)
        {
            _logger.LogDebug("No results were found. Failing query validation");
            return false;
        }

        if (table.Columns.Count > 1)
        {
            _logger.LogDebug("Multiple columns were returned. Passing query validation");
            return true;
        }

        // For a single column, an empty or null first cell fails, "true" or "false" (any case)
        // gives that value, and anything else such as "42" passes.
        var value = table.Rows[0][0]?.ToString();
        if (string.IsNullOrEmpty(value)) return false;

        if (bool.TryParse(value, out var result)) return result;

        return true;
    }

    /// <summary>
    /// The query text is found in the cached settings by DataQueryId; if none matches, an empty
    /// query is processed.
    /// </summary>
    private async Task<bool> runPlaceholderLookup(QueryFieldValidation validation, FilterContextBuilder filterBuilder)
    {
        var queryLookup = _settingsManager.Cached.ConnectionDataQueries.FirstOrDefault(y => y.Id == validation.DataQueryId)?.Query ?? string.Empty;
        _logger.LogDebug("Query to run: {0}", queryLookup);
        // The query is evaluated against the filter context and the result is read as a string.
        var result = await new FilterHelper(filterBuilder.Build()).Process(queryLookup);

        // A blank result fails, a boolean string gives its value, and any other text passes,
        // mirroring the single-cell rule for tables.
        if (string.IsNullOrEmpty((string?)result) || string.IsNullOrWhiteSpace((string?)result))
            return false;

        // try parse it as bool 
        if (bool.TryParse((string?)result, out var finalResult)) return finalResult;

        return true;
    }

    /// <summary>
    /// Builds the default filter context and adds the file metadata, the metadata values, global
    /// placeholders from settings, and the current field's value looked up by name.
    /// </summary>
    private FilterContextBuilder getFilter(IMetadataCollection metadata, Field currentField)
    {
        var filter = new FilterContextBuilderFactory().Default();
        filter.AddFileMetadata(metadata);
        filter.AddMetadata(metadata);
        filter.AddGlobalPlaceholders(_settingsManager);
        filter.AddCurrentFieldValue(metadata, currentField.FieldName);

        return filter;
    }

    /// <summary>
    /// Extracts one string from the metadata item and checks it is non-blank, or that the regex
    /// finds a non-blank match in it.
    /// </summary>
    private bool validateItemMetadata(IMetaDataItem? metadata, string? regex = null)
    {
        if (metadata == null)
        {
            _logger.LogWarning("Metadata to validate is null. Failing validation");
            return false;
        }

        string? valueToValidate = null;
        switch (metadata)
        {
            case SingleMetadataItem singleItem:
                valueToValidate = singleItem.Value;
                break;
            // The regex is not applied to collections. An empty collection, or one with any
            // non-single child, fails; otherwise one non-blank child is enough.
            case CollectionMetadataItem collectionItem:
                {
                    // If all children in this collection are actual items then check each item. Note that this is checking if the collection has any non-empty values
                    if (collectionItem.All(y => y is SingleMetadataItem))
                    {
                        return collectionItem.Any(y => y is SingleMetadataItem singleMetadataItem && !string.IsNullOrEmpty(singleMetadataItem.Value) && !string.IsNullOrWhiteSpace(singleMetadataItem.Value));
                    }

                    return false;
                }
            case ObjectMetadataItem objectItem:
                {
                    // Prefers a child whose Id is "value" in any case; otherwise falls back to the
                    // first child if it is a single value.
                    var valueItem = objectItem.FirstOrDefault(y => string.Equals(y.Id, "value", StringComparison.InvariantCultureIgnoreCase));
                    if (valueItem is SingleMetadataItem singleMetadataItem)
                    {
                        valueToValidate = singleMetadataItem.Value;
                    }
                    else
                    {
                        var alternateValueItem = objectItem.FirstOrDefault();
                        if (alternateValueItem is SingleMetadataItem alternateSingleMetadataItem)
                        {
                            valueToValidate = alternateSingleMetadataItem.Value;
                        }
                    }

                    break;
                }
        }

        // Reached for other metadata types, or an object item with no usable single child.
        if (valueToValidate == null)
        {
            _logger.LogWarning("Unable to find supported metadata value for {0}", metadata.Id);
            return false;
        }

        if (!string.IsNullOrEmpty(regex))
        {
            // Regex.Match is not anchored, so a pattern like \d+ passes "ab12" by matching "12"; a
            // pattern that matches only empty text fails.
            var match = Regex.Match(valueToValidate, regex);
            return !string.IsNullOrEmpty(match.Value) && !string.IsNullOrWhiteSpace(match.Value);
        }

        // Whitespace-only values fail as well as empty ones.
        return !string.IsNullOrEmpty(valueToValidate) && !string.IsNullOrWhiteSpace(valueToValidate);
    }

    /// <summary>
    /// A skip carries the next stage from the resolver so the pipeline continues past this stage.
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
    /// The success result carries the chosen action id and sets no next stage here.
    /// </summary>
    private PreProcessorStageExecutionResult successResult(PreProcessorStageContext context, Guid ActionId)
    {
        return new PreProcessorStageExecutionResult(context.JobId)
        {
            Splits = false,
            IsSkip = false,
            IsError = false,
            IsIndexed = false,
            External = false,
            ActionId = ActionId
        };
    }

    /// <summary>
    /// Only pages implementing IIndexingPage are considered, and the first whose queue types
    /// include the id is used.
    /// </summary>
    private IIndexingPage? getPage(Guid queueType)
    {
        return _pageManagement.GetPages().OfType<IIndexingPage>().FirstOrDefault(p =>
            p.QueueTypes.Any(t => t.Id == queueType));
    }

    private Guid? getNextStage(PreProcessorStageContext context)
    {
        return _stageResolver.GetNextStage(context, false);
    }

    #endregion
}
