/*
 * Renames an item during pre-processing by turning a configured name template into a concrete file
 * name. Execute loads the stored file, builds a filter context from settings placeholders, the
 * file path and its metadata, and resolves the configured NewName through FilterHelper. A blank
 * result throws. Otherwise the original extension is carried over, a RenameItemCommand goes
 * through the mediator, and the stored file is renamed. The stage then reports success, pointing
 * at the next stage that the resolver picks.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using Serilog.Events;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;

public class RenameItemPreProcessingStageExecutor : PreProcessorStageExecutorBase<RenameItemStage>
{
    private readonly IFileStorageRepository _fileStorage;
    private readonly ILogger<RenameItemPreProcessingStageExecutor> _logger;
    private readonly IStageResolverHelper _stageLocator;
    private readonly IMediator _mediator;
    private readonly SettingsModel _settingsModel;

    public RenameItemPreProcessingStageExecutor(IFileStorageRepository fileStorage,
        IStageResolverHelper stageLocator,
        IMediator mediator,
        SettingsModel settingsModel,
        ILogger<RenameItemPreProcessingStageExecutor> logger)
    {
        _fileStorage = fileStorage;
        _stageLocator = stageLocator;
        _mediator = mediator;
        _settingsModel = settingsModel;
        _logger = logger;
    }

    public override async Task<PreProcessorStageExecutionResult> Execute(PreProcessorStageContext context, RenameItemStage configuration, CancellationToken cancellationToken)
    {
        var file = _fileStorage.Get(context.FileId);

        // The template in NewName can draw on global settings placeholders, the subject's current
        // file name and the file's metadata, all gathered from the file loaded above.
        var filter = new FilterContextBuilderFactory().Default()
            .AddGlobalPlaceholders(_settingsModel)
            .AddFilePath(file.Subject.Name)
            .AddFileMetadata(file.Metadata)
            .AddMetadata(file.Metadata)
            .Build();

        _logger.LogInformation("Configured new item name: '{0}'", configuration.NewName);
        
        var filterHelper = new FilterHelper(filter);
        var renameResult = await filterHelper.Process(configuration.NewName);

        _logger.LogInformation("Processed new item name: '{0}'", renameResult);
        
        // An empty or whitespace-only result throws here, before the rename command is sent or
        // storage is touched.
        if (string.IsNullOrEmpty(renameResult) || string.IsNullOrWhiteSpace(renameResult))
        {
            _logger.LogError("New item name is null or empty");
            throw new Exception("New item file name is empty. Exiting");
        }

        // The processed name and the subject's current name both go to MaintainFileExtension, so
        // the extension comes from the existing file.
        var newNameWithExtension = FilterHelper.MaintainFileExtension(renameResult, file.Subject.Name);
        _logger.LogInformation("Renaming subject file to new name: '{0}'", newNameWithExtension);

        // Awaited before the storage rename, so if sending the command throws, the stored file
        // keeps its old name.
        await _mediator.Send(new RenameItemCommand(context.ItemId, newNameWithExtension, file.Subject.Name));
        await _fileStorage.RenameFile(context.FileId, newNameWithExtension);

        return successResult(context);
    }

    private Guid? getNextStage(PreProcessorStageContext context)
    {
        return _stageLocator.GetNextStage(context);
    }

    private PreProcessorStageExecutionResult successResult(PreProcessorStageContext context)
    {
        // NextStage is a nullable Guid taken from the stage resolver; every other flag marks a
        // plain, non-split success.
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
