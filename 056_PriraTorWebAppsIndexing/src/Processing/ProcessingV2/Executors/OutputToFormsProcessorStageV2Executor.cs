/*
 * Applies an action to a finalised form, taking the form id, the action name and any comment from
 * configured placeholder templates. Execute first builds a placeholder filter from the user's
 * profile, the global settings, the run and file metadata, frontends, the current action and
 * stages, and the indexed item if one exists. It then resolves each template through that filter.
 * The only action handled is "Reject", which sends a reject command through the mediator. The
 * result carries the form id and the action as metadata.
 */
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;


namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;

public class OutputToFormsProcessorStageV2Executor : StageExecutorBase<OutputToFormsProcessorStage>
{
    private readonly IProfileService _profileService;
    private readonly IActionLocator _actionLocator;
    private readonly IMediator _mediator;
    private readonly SettingsModel _settingsModel;
    private readonly IFileStorageRepository _fileStorage;
    private readonly IndexingReadContext _indexingReadModel;
    private readonly ILogger<OutputToFormsProcessorStageV2Executor> _logger;

    public OutputToFormsProcessorStageV2Executor(IProfileService profileService, 
        IActionLocator actionLocator,
        IMediator mediator,
        SettingsModel settingsModel,
        IFileStorageRepository fileStorage,
        IndexingReadContext indexingReadModel,
        ILogger<OutputToFormsProcessorStageV2Executor> logger)
    {
        _profileService = profileService;
        _actionLocator = actionLocator;
        _mediator = mediator;
        _settingsModel = settingsModel;
        _fileStorage = fileStorage;
        _indexingReadModel = indexingReadModel;
        _logger = logger;
    }
    
    public override async Task<ProcessorStageV2Result> Execute(OutputToFormsProcessorStage configuration,
        ProcessorStageV2Context context, 
        CancellationToken cancellationToken)
    {
        // The profile is fetched first because buildFilter needs it to add the user placeholders.
        var profile = await _profileService.GetSummary(context.UserId);
        
        // Create the filters we need
        var filter = await buildFilter(context, profile);
        
        // Get Form Id
        var readFormId = ((string)await filter.Process(configuration.FormIdPlaceholder))!;
        
        // Template output that does not parse as a Guid, including null or empty output, stops the
        // stage before any command is sent.
        if (!Guid.TryParse(readFormId, out var formId))
        {
            throw new Exception("Unable to find valid formId");
        }
        
        _logger.LogInformation($"Computed form id: {formId}");
        
        
        // Get the form action to perform on the form
        var formAction = await filter.Process(configuration.FormAction);
        _logger.LogInformation($"Computed form action: {formAction}");

        try
        {
            // The match is exact and case-sensitive, so "reject" or " Reject" falls to the default
            // branch and throws.
            switch ((string)formAction)
            {
                case "Reject":
                {
                    var comment = await filter.Process(configuration.FormActionComment);
                
                    _logger.LogInformation($"Computed rejection comment: {comment}");
                
                    // CancellationToken.None is passed, so the stage's cancellation token does not
                    // cancel the reject command once it is sent.
                    await _mediator.Send(new RejectFinalisedFormCommand(formId, context.UserId)
                    {
                        Comment = (string)comment
                    }, CancellationToken.None);
                
                    _logger.LogInformation("Successfully sent reject command");
                
                    break;
                }
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        catch (Exception e)
        {
            // Failures from the command and from an unknown action are logged here, then rethrown
            // unchanged. Failures while resolving the form id happen before the try block and are
            // not logged here.
            _logger.LogError(e, "An error occured while actioning the form");
            throw;
        }
        
        // A configuration with Index set reports Handled, and any other configuration reports
        // Success. The stage alias is used as the stage name.
        return new ProcessorStageV2Result
        {
            Status = configuration.Index ? ResultStatus.Handled : ResultStatus.Success,
            StageName = configuration.Alias,
            Metadata = getMetadata(formId, (string)formAction)
        };
    }

    private MetadataCollection getMetadata(Guid formId, string formAction)
    {
        // The Guid is written in its default hyphenated form, e.g. 32 hex digits grouped
        // 8-4-4-4-12.
        return new MetadataCollection()
        {
            new SingleMetadataItem("formId", formId.ToString(), null),
            new SingleMetadataItem("formAction", formAction, null)
        };
    }

    private async Task<FilterHelper> buildFilter(ProcessorStageV2Context context, 
        IProfile profile)
    {
        // The stored file is looked up by the context's FileId, and its Metadata is read with no
        // null check.
        var fileEntity = _fileStorage.Get(context.FileId);
        
        var injectorBuilder = new FilterContextBuilderFactory()
                .Default()
                .AddUser(profile)
                .AddGlobalPlaceholders(_settingsModel)
                .AddMetadata(context.Metadata)
                .AddFileMetadata(fileEntity.Metadata)
                .AddFrontends(context.Frontends, getActionFrontends(context))
                .AddAction(_actionLocator.For(context.ActionId))
                .AddStages(context.Stages);

        // The item is read without tracking and with its Queue and File loaded. If no item
        // matches, the filter is built without item placeholders.
        var item = await _indexingReadModel.Items
            .AsNoTracking()
            .Include(i => i.Queue)
            .Include(i => i.File)
            .FirstOrDefaultAsync(y => y.Id == context.ItemId);
        
        if (item != null)
        {
            injectorBuilder.AddItem(item, _settingsModel);
        }
        
        return new FilterHelper(injectorBuilder.Build());
    }
    
    private IEnumerable<IFrontEnd>? getActionFrontends(ProcessorStageV2Context context)
    {
        // Returns null when the locator finds no action, and that null is passed to AddFrontends.
        return _actionLocator.For(context.ActionId)?.Frontends;
    }
}
