/*
 * Handles the stage that closes a condition block in a page's pre-processor list. It looks up its
 * own stage by the context's stage id, then the ConditionStage that the end stage points to
 * through ConditionStageId. If that condition stage has Cascade set, the result names the next
 * enabled stage after this one and the job continues. Otherwise the result carries no next stage.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Indexing.Services;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;

public class ConditionEndPreProcessingStageExecutor : PreProcessorStageExecutorBase<ConditionEndStage>
{
    private readonly IStageResolverHelper _stageLocator;
    private readonly ILogger<BarcodeRecognizerPreProcessingStageExecutor> _logger;

    public ConditionEndPreProcessingStageExecutor(
        IStageResolverHelper stageLocator,
        ILogger<BarcodeRecognizerPreProcessingStageExecutor> logger)
    {
        _stageLocator = stageLocator;
        _logger = logger;
    }

    public override async Task<PreProcessorStageExecutionResult> Execute(PreProcessorStageContext context,
        ConditionEndStage configuration, CancellationToken cancellationToken)
    {
        // The stage whose id matches the context must be a ConditionEndStage, because Cast throws
        // InvalidCastException for any other stage type.
        var currentStage = context
            .Page
            .PreProcessors
            .Where(s => s.Id == context.StageId)
            .Cast<ConditionEndStage>()
            .FirstOrDefault();

        // The type pattern in Where filters out everything that is not a ConditionStage before
        // Cast, so this Cast cannot throw; the result is null when no condition stage has the
        // referenced id.
        var conditionStage = context
            .Page
            .PreProcessors
            .Where(s => s is ConditionStage stage && stage.Id == currentStage.ConditionStageId)
            .Cast<ConditionStage>()
            .FirstOrDefault();

        // A failed cascading condition sends the job straight to this end stage, so this branch is
        // also how it resumes after the block.
        if (conditionStage.Cascade)
        {
            // Disabled stages are dropped before the search, and Skip(1) steps past the current
            // stage. For example, with [Cond, A, End, B disabled, C] and End current, the result
            // is C. It is null when End is the last enabled stage.
            var getNextStage = context
                .Page
                .PreProcessors
                .Where(s => s.Enabled)
                .SkipWhile(s => s.Id != context.StageId)
                .Skip(1)
                .FirstOrDefault()?.Id;

            _logger.LogInformation("Pre-processing condition stage configured to cascade, resuming execution.");
            return new PreProcessorStageExecutionResult(context.JobId)
            {
                NextStage = getNextStage
            };
        }

        _logger
            .LogInformation("Pre-processing condition stage not configured to cascade, halting execution.");
        // NextStage is left unset here, unlike in the cascade branch.
        return new PreProcessorStageExecutionResult(context.JobId);
    }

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
