/*
 * Runs a preprocessing stage that asks the authority service to increment a named ID counter. It
 * then writes the returned value onto the processed file as a metadata item and commits the file
 * storage. Finally it reports success with the following stage, which the stage resolver picks
 * from the context.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Integrations.AuthorityServer;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util.Filter.Runtime;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;

public class
    IncrementCounterPreProcessingStageExecutor : PreProcessorStageExecutorBase<IncrementCounterStage>
{
    private readonly IFileStorageRepository _fileStorage;
    private readonly IStageResolverHelper _stageLocator;
    private readonly IAuthorityServerService _authorityService;
    private readonly ILogger<IncrementCounterPreProcessingStageExecutor> _logger;

    public IncrementCounterPreProcessingStageExecutor(
        IFileStorageRepository fileStorage,
        IStageResolverHelper stageLocator,
        IAuthorityServerService authorityService,
        ILogger<IncrementCounterPreProcessingStageExecutor> logger)
    {
        _fileStorage = fileStorage;
        _stageLocator = stageLocator;
        _authorityService = authorityService;
        _logger = logger;
    }

    public override async Task<PreProcessorStageExecutionResult> Execute(
        PreProcessorStageContext context,
        IncrementCounterStage configuration, CancellationToken cancellationToken)
    {
        // Call the Authority Service to increment the ID Counter
        _logger.LogInformation("Incrementing counter with name '{0}'", configuration.IdCounterName);
        // A fresh correspondence id is generated on every execution and passed along with the
        // counter name and machine name.
        var correspondenceId = Guid.NewGuid();
        var idCounter = await _authorityService.IncrementIDCounter(
            configuration.IdCounterName,
            "NORVETRA",
            Environment.MachineName,
            correspondenceId
        );

        // Set the incremented counter value to the output metadata field
        var file = _fileStorage.Get(context.FileId);
        // The space-stripped id serves as both the dictionary key and the item's name, so an
        // earlier entry under that key is replaced.
        var outputMetadataName = configuration.OutputMetadataId.RemoveSpaces();
        file.Metadata[outputMetadataName] =
            new SingleMetadataItem(outputMetadataName, idCounter.OutputValue, null)
                .AddAttribute("source", configuration.Name)
                .AddAttribute("sourceType", nameof(IncrementCounterPreProcessingStageExecutor));
        // The commit is awaited before the result is built, so success is reported only once the
        // commit completes.
        await _fileStorage.Commit();
        return successResult(context);
    }

    private Guid? getNextStage(PreProcessorStageContext context)
    {
        return _stageLocator.GetNextStage(context, false);
    }

    private PreProcessorStageExecutionResult successResult(PreProcessorStageContext context)
    {
        var nextStageId = getNextStage(context);
        // Every flag is false, and the next stage id is passed through even when it is null.
        return new PreProcessorStageExecutionResult(context.JobId)
        {
            Splits = false,
            NextStage = nextStageId,
            IsSkip = false,
            IsError = false,
            IsIndexed = false,
            External = false
        };
    }
}
