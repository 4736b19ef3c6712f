/*
 * Evaluates a condition stage's checks against placeholder values built from the queued item, its
 * file, the page and global settings, and picks where the pre-processing job goes next. Execute
 * loads the page and file, builds a FilterHelper, and runs each ConditionCheck through
 * processCondition. The results are combined according to ConditionOperator. On success the job
 * enters the block at the next enabled stage. On failure it jumps to the matching
 * ConditionEndStage, or past it, with IsSkip set. Each check resolves its input and target through
 * the filter and compares them as decimals when both parse, and as strings otherwise.
 */
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Services;
using Microsoft.Extensions.Logging;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;

public class ConditionPreProcessingStageExecutor : PreProcessorStageExecutorBase<ConditionStage>
{
    private readonly IStageResolverHelper _stageLocator;
    private readonly ILogger<ConditionPreProcessingStageExecutor> _logger;
    private readonly IFileStorageService _fileStorage;
    private readonly IndexingReadContext _indexingReadModel;
    private readonly IPageLocator<IPage> _pageLocator;
    /// <summary>
    /// Source of the global placeholders added to every filter context.
    /// </summary>
    private readonly SettingsModel _settingsModel;

    public ConditionPreProcessingStageExecutor(
        IStageResolverHelper stageLocator,
        ILogger<ConditionPreProcessingStageExecutor> logger,
        IFileStorageService fileStorage,
        IndexingReadContext indexingReadModel,
        IPageLocator<IPage> pageLocator,
        SettingsModel settingsModel
    )
    {
        _stageLocator = stageLocator;
        _logger = logger;
        _fileStorage = fileStorage;
        _indexingReadModel = indexingReadModel;
        _pageLocator = pageLocator;
        _settingsModel = settingsModel;
    }

    public override async Task<PreProcessorStageExecutionResult> Execute(PreProcessorStageContext context,
        ConditionStage configuration, CancellationToken cancellationToken)
    {
        var page = _pageLocator.GetPage(context.Page.Id);
        var file = await _fileStorage.Get(context.FileId);
        // GetFilterHelper leaves out file placeholders when file is null and page placeholders
        // when page is null.
        FilterHelper filterHelper = await GetFilterHelper(context, file, page);

        // Starting at false means a stage with no conditions counts as failed.
        var conditionResult = false;
        // One-based position used only in log messages.
        var count = 1;
        _logger.LogInformation("Condition operator: {0}", configuration.ConditionOperator);
        foreach (var condition in configuration.Conditions)
        {
            _logger.LogInformation("Condition #{0} starting execution", count);
            // Each check overwrites the running result, and an exception from processCondition
            // leaves Execute without a result. "or" stops at the first true and "and" stops at the
            // first false. For example, with "or" and checks [false, true], the loop stops at the
            // second check with true. Any other operator runs every check, and the last one
            // decides.
            conditionResult = await processCondition(condition, filterHelper, configuration.FailIfConditionImpossible);

            if (conditionResult &&
                configuration.ConditionOperator.Equals("or", StringComparison.InvariantCultureIgnoreCase))
            {
                conditionResult = true;
                break;
            }

            if (!conditionResult &&
                configuration.ConditionOperator.Equals("and", StringComparison.InvariantCultureIgnoreCase))
            {
                conditionResult = false;
                break;
            }

            // Only logged for checks that did not end the loop.
            _logger.LogInformation("Condition #{0} result is {1}", count, conditionResult);
            count++;
        }

        if (conditionResult)
        {
            _logger.LogInformation("Conditions have passed, moving to next stage inside condition");
            // Gives the first enabled stage inside the block, the one directly after this
            // condition stage, or null if there is none.
            var nextStage = context
                .Page
                .PreProcessors
                .Where(y => y.Enabled)
                .SkipWhile(s => s.Id != context.StageId)
                .Skip(1)
                .FirstOrDefault()?.Id;

            return new PreProcessorStageExecutionResult(context.JobId) { NextStage = nextStage };
        }

        // Re-reads the current stage from the page by id; Cast throws if that stage is not a
        // ConditionStage.
        var conditionStage = context
                                 .Page
                                 .PreProcessors
                                 .Where(s => s.Id == context.StageId)
                                 .Cast<ConditionStage>()
                                 .FirstOrDefault();

        // The end marker is the first ConditionEndStage whose ConditionStageId points back at this
        // stage. Its Enabled flag is not checked.
        var currentConditionEndStage = context
            .Page
            .PreProcessors
            .Where(s => s is ConditionEndStage stage && stage.ConditionStageId == context.StageId)
            .Cast<ConditionEndStage>()
            .FirstOrDefault();

        // Without cascade the job jumps past the end marker. With [Cond, X, End, Y], the next
        // stage is Y. When End is the last enabled stage, or is itself disabled so that SkipWhile
        // never finds it, the lookup gives null and the fallback below lands on End.
        if (!conditionStage.Cascade)
        {
            var getNextStage = context
                .Page
                .PreProcessors
                .Where(s => s.Enabled)
                .SkipWhile(s => s.Id != currentConditionEndStage.Id)
                .Skip(1)
                .FirstOrDefault()?.Id;

            _logger.LogInformation(
                "Conditions have failed, moving to stage after condition end or condition end if its the last stage");

            return new PreProcessorStageExecutionResult(context.JobId)
            {
                NextStage = getNextStage ?? currentConditionEndStage.Id, IsSkip = true
            };
        }

        _logger
            .LogInformation("Conditions have failed, skipping to condition end");

        // With cascade the job lands on the end marker itself. The ConditionEnd executor then sees
        // Cascade and continues with the stage after it.
        return new PreProcessorStageExecutionResult(context.JobId)
        {
            NextStage = currentConditionEndStage.Id, IsSkip = true
        };
    }

    /// <summary>
    /// File metadata and path are only added when the file was found.
    /// </summary>
    private async Task<FilterHelper> GetFilterHelper(
        PreProcessorStageContext context, IFile file, IPage page = null)
    {
        // Every filter context starts from the default builder plus the global placeholders from
        // settings, then gains item, file and page data.
        var filterContext = new FilterContextBuilderFactory()
            .Default()
            .AddGlobalPlaceholders(_settingsModel);

        // Loaded with its Queue and File so that item placeholders can reach them.
        var itemDto = await GetItem(context.ItemId);
        var filterContextBuilder = filterContext
            .AddItem(itemDto);

        if (file is not null)
        {
            filterContextBuilder.AddFileMetadata(file.Metadata).AddMetadata(file.Metadata);
            filterContextBuilder.AddFilePath(file.Subject.Name);
        }

        if (page is not null)
        {
            filterContextBuilder.AddPage(page);
        }

        var filter = filterContextBuilder
            .Build();

        return new FilterHelper(filter);
    }

    private async Task<bool> processCondition(ConditionCheck condition, FilterHelper filter,
        bool failIfImpossible = false)
    {
        _logger.LogDebug("Processing condition input");
        // A null or empty input skips the filter and becomes "", so "is null" is true when no
        // input is configured.
        var input = !string.IsNullOrEmpty(condition.Input) ? await filter.Process(condition.Input) : "";
        _logger.LogInformation("Condition input value: " + input);

        _logger.LogDebug("Processing condition target");
        var target = !string.IsNullOrEmpty(condition.Target) ? await filter.Process(condition.Target) : "";
        _logger.LogInformation("Condition target value: " + target);

        _logger.LogInformation("Comparing condition input and target for operator " + condition.Operator);
        // Operators are matched exactly and case-sensitively. An operator that matches no case
        // throws ArgumentOutOfRangeException out of Execute.
        switch (condition.Operator)
        {
            case "==":
                // When both sides parse as decimals, numeric equality applies, so "1.0" == "1" is
                // true even though the strings differ. Parsing uses the current culture.
                if (checkForNumberComparison(input, target, out var iEquals, out var tEquals))
                {
                    return iEquals == tEquals;
                }

                // The fallback is an ordinal string comparison, so "ABC" and "abc" are not equal.
                return string.Equals(input, target);
            case "!=":
                if (checkForNumberComparison(input, target, out var iNotEquals, out var tNotEquals))
                {
                    return iNotEquals != tNotEquals;
                }

                return !string.Equals(input, target);
            case ">":
                if (checkForNumberComparison(input, target, out var iGreater, out var tGreater))
                {
                    return iGreater > tGreater;
                }

                // Ordering operators have no string fallback. Non-numeric operands either throw or
                // yield false, depending on FailIfConditionImpossible.
                return handleInvalidOperation(failIfImpossible, condition.Operator);
            case ">=":
                if (checkForNumberComparison(input, target, out var iGreaterEquals, out var tGreaterEquals))
                {
                    return iGreaterEquals >= tGreaterEquals;
                }

                return handleInvalidOperation(failIfImpossible, condition.Operator);
            case "<":
                if (checkForNumberComparison(input, target, out var iLess, out var tLess))
                {
                    return iLess < tLess;
                }

                return handleInvalidOperation(failIfImpossible, condition.Operator);
            case "<=":
                if (checkForNumberComparison(input, target, out var iLessEquals, out var tLessEquals))
                {
                    return iLessEquals <= tLessEquals;
                }

                return handleInvalidOperation(failIfImpossible, condition.Operator);
            // Both null checks look only at the input and ignore the target.
            case "is null":
                return string.IsNullOrEmpty(input);
            case "is not null":
                return !string.IsNullOrEmpty(input);
            // A plain substring test with no wildcards. An empty target always matches, because
            // every string contains "".
            case "like":
                return input.Contains(target);
            case "not like":
                return !input.Contains(target);
            // The single-string StartsWith and EndsWith overloads compare using the current
            // culture, unlike Contains, which is ordinal.
            case "starts with":
                return input.StartsWith(target);
            case "ends with":
                return input.EndsWith(target);
            default:
                throw new ArgumentOutOfRangeException("Operator");
        }
    }

    /// <summary>
    /// Decides the outcome of a numeric comparison that cannot run: it throws when the condition is
    /// set to fail if impossible, and returns false otherwise.
    /// </summary>
    private bool handleInvalidOperation(bool failIfImpossible, string comparisonType)
    {
        if (failIfImpossible)
        {
            _logger.LogWarning("Failing because unable to do " + comparisonType + " comparison on strings");
            throw new InvalidOperationException("Unable to parse target or input as decimal");
        }

        _logger.LogInformation("Unable to do " + comparisonType + " comparison on strings. Returning false");
        return false;
    }

    private bool checkForNumberComparison(string input, string target, out decimal inputDecimal, out decimal targetDecimal)
    {
        // Needs an assignment up front because && skips the second TryParse when the input does
        // not parse, and an out parameter must be assigned on every path.
        targetDecimal = 0;
        bool numberCheck = decimal.TryParse(input, out inputDecimal) && decimal.TryParse(target, out targetDecimal);
        if (numberCheck)
        {
            _logger.LogDebug("Input values will be compared as numbers");
        }

        return numberCheck;
    }

    /// <summary>
    /// Read-only query with no change tracking. FirstOrDefaultAsync yields null when no item has
    /// the id.
    /// </summary>
    private async Task<ItemDto> GetItem(Guid itemId)
        => await _indexingReadModel
            .Items
            .AsNoTracking()
            .Include(i => i.Queue)
            .Include(i => i.File)
            .FirstOrDefaultAsync(y => y.Id == itemId);

    private Guid? getNextStage(PreProcessorStageContext context)
    {
        return _stageLocator.GetNextStage(context);
    }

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
