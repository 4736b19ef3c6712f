/*
 * Renames an indexed item and its stored file as one processing stage. Execute loads the file and
 * the user's profile summary, then builds a FilterHelper whose placeholder context holds the user,
 * global settings, file path, stage and file metadata, frontends, the action and earlier stages.
 * It runs the configured name template through that helper. A blank result stops the stage with an
 * exception. Otherwise the name is passed through FilterHelper.MaintainFileExtension with the
 * current subject name, sent as a RenameItemCommand, applied to file storage and returned as the
 * newItemName metadata entry.
 */
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using MediatR;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using IFrontendMetadataCollection = PriraTor.WebApps.Metadata.IReadOnlyMetadataCollection;
using IStageMetadataCollection = PriraTor.WebApps.Metadata.IReadOnlyMetadataCollection;
using IFileStorageRepository = PriraTor.WebApps.FileManagement.IFileStorageRepository;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;

public class RenameItemProcessorStageV2Executor : StageExecutorBase<RenameItemProcessorStage>
{
    private readonly IProfileService _profileService;
    private readonly IActionLocator _actionLocator;
    private readonly IFileStorageRepository _fileRepository;
    private readonly IMediator _mediator;
    private readonly SettingsModel _settingsModel;
    private readonly ILogger<RenameItemProcessorStageV2Executor> _logger;

    public RenameItemProcessorStageV2Executor(IProfileService profileService,
        IActionLocator actionLocator,
        IFileStorageRepository fileRepository,
        IMediator mediator,
        SettingsModel settingsModel,
        ILogger<RenameItemProcessorStageV2Executor> logger)
    {
        _profileService = profileService;
        _actionLocator = actionLocator;
        _fileRepository = fileRepository;
        _mediator = mediator;
        _settingsModel = settingsModel;
        _logger = logger;
    }

    public override async Task<ProcessorStageV2Result> Execute(RenameItemProcessorStage configuration,
        ProcessorStageV2Context context,
        CancellationToken cancellationToken)
    {
        // The file is read first because its subject name and metadata feed the placeholder
        // context, and its current name is needed again for the command.
        var file = _fileRepository.Get(context.FileId);
        var user = await _profileService.GetSummary(context.UserId);

        var filterHelper = buildContext(user,
            context.Metadata,
            context.Frontends,
            context.Stages,
            context,
            file);

        _logger.LogInformation("Configured new item name: '{0}'",
            configuration.NewName);

        // Placeholders in the configured template are resolved against the context built above,
        // and the check below applies to this resolved text, not to the template.
        var processedName = await filterHelper.Process(configuration.NewName);

        _logger.LogInformation("Processed new item name: '{0}'",
            processedName);

        // A template that resolves to nothing or only whitespace throws here, so neither the item
        // command nor the storage rename runs.
        if (string.IsNullOrEmpty(processedName) || string.IsNullOrWhiteSpace(processedName))
        {
            _logger.LogError("New item name is null or empty");
            throw new Exception("New item file name is empty. Exiting");
        }

        // The adjusted name, not processedName, is what the command, the storage rename and the
        // result metadata all carry.
        var newNameWithExtension = FilterHelper.MaintainFileExtension(processedName, file.Subject.Name);

        _logger.LogInformation("Renaming subject file to new name: '{0}'",
            newNameWithExtension);

        // The item record is renamed through the mediator first, with the subject name read from
        // the file at the start of Execute as the old name. Only then is the stored file renamed.
        await _mediator.Send(new RenameItemCommand(context.ItemId,
            newNameWithExtension,
            file.Subject.Name));

        await _fileRepository.RenameFile(context.FileId, newNameWithExtension);

        return new ProcessorStageV2Result
        {
            Status = ResultStatus.Success,
            StageName = configuration.Alias,
            Metadata = new MetadataCollection
            {
                new SingleMetadataItem("newItemName", newNameWithExtension)
            }
        };
    }

    /// <summary>
    /// Builds the placeholder context for the name template. The action is looked up twice, once
    /// for its frontends and once for AddAction.
    /// </summary>
    private FilterHelper buildContext(Account.IProfile profile,
        IStageMetadataCollection metadata,
        IFrontendMetadataCollection frontends,
        IStageMetadataCollection stages,
        ProcessorStageV2Context context,
        FileManagement.IFile file) =>
        new FilterHelper(new FilterContextBuilderFactory().Default()
            .AddUser(profile)
            .AddGlobalPlaceholders(_settingsModel)
            .AddFilePath(file.Subject.Name)
            .AddMetadata(metadata)
            .AddFileMetadata(file.Metadata)
            .AddFrontends(frontends, getActionFrontends(context))
            .AddAction(_actionLocator.For(context.ActionId))
            .AddStages(stages)
            .Build());

    /// <summary>
    /// The null-conditional access gives null when the locator finds no action for ActionId.
    /// </summary>
    private IEnumerable<IFrontEnd> getActionFrontends(ProcessorStageV2Context context) =>
        _actionLocator.For(context.ActionId)?.Frontends;
}
