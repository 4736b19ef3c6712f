/*
 * Uploads a processed item's content to a configured integration as one processor stage. Execute
 * checks the stage config and stores it in Stage. upload then resolves the session, user profile,
 * integration and upload provider, fetches the default properties template, projects the stage
 * settings onto it and branches on the selected output format. Each branch streams files through
 * UploadFile, which runs the provider call under a five-minute timeout and maps the task status
 * onto an UploadStageResult. Branches that send several files stop at the first upload that does
 * not succeed and return its task in an Error result.
 */
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.FileManagement.Bundle.Indexed;
using PriraTor.WebApps.Indexing.Domain.Processor;
using PriraTor.WebApps.Integrations;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Integrations.Authentication;
using PriraTor.WebApps.Session;
using Polly;
using Polly.Timeout;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using Path = System.IO.Path;

namespace PriraTor.WebApps.Indexing.Processing.Processing;

[Obsolete("Replaced with Processing V2")]
internal class UploadFileStageExecutor : IProcessorStageExecutor<IntegrationUploadStage>
{
    /// <summary>
    /// Artefacts of the first type are left out by shouldOutputArtefact. The second type marks the
    /// artefact that uploadPreviewSubject sends in place of the subject.
    /// </summary>
    public const string ThumbnailType = "http://norvetra.prirator.com.au/bundle/artefacts/type/thumbnail";
    private const string PreviewFileType = "http://norvetra.prirator.com.au/bundle/artefacts/type/preview";
    private readonly Serilog.ILogger _logger = Serilog.Log.ForContext<UploadFileStageExecutor>();
    private readonly IFileStorageRepository _files;
    private readonly IntegrationProviderResolver _integrationProviderResolver;
    private readonly IRepository<Common.Domain.IDomainEvent> _repository;
    private readonly ISessionService _session;
    private readonly IProfileService _profileService;

    public UploadFileStageExecutor(IntegrationProviderResolver integrationProviderResolver,
        IRepository<PriraTor.WebApps.Common.Domain.IDomainEvent> repository,
        IFileStorageRepository files,
        ISessionService session,
        IProfileService profileService)
    {
        _integrationProviderResolver = integrationProviderResolver;
        _repository = repository;
        _files = files;
        _session = session;
        _profileService = profileService;
    }

    /// <summary>
    /// Execute sets Stage and uploadSubject reads it, so it holds the config of the most recent
    /// Execute call on this instance.
    /// </summary>
    public IntegrationUploadStage Stage { get; private set; }

    public async Task<ProcessorStageResult> Execute(ProcessorStageContext context, CancellationToken cancellationToken)
    {
        // The pattern rejects null and every other stage type, and it binds config for the rest of
        // the call.
        if (context.Stage is not IntegrationUploadStage config)
            throw new InvalidOperationException($"Configuration is not a valid upload stage");

        Stage = config;
        
        return await upload(context, config, cancellationToken);
    }

    /// <summary>
    /// Rollback takes no action and reports success, so files that were already uploaded stay at
    /// the target.
    /// </summary>
    public bool Rollback(ProcessorStageContext context)
    {
        return true;
    }

    private async Task<UploadStageResult> upload(ProcessorStageContext context, IntegrationUploadStage stage,
        CancellationToken cancellationToken = default)
    {
        // InstanceId is nullable; unwrapping it here stops the stage before any profile or
        // integration lookup when no integration is set.
        if (stage.Settings.InstanceId is not { } instanceId)
            throw new InvalidOperationException($"Integration not configured");

        // If the session lookup fails, session stays null and is passed to the authorisation and
        // overrides factories as it is.
        var session = _session.TryGet(context.Payload.SessionId, out var s) ? s : null;

        var profile = await _profileService.GetSummary(context.Payload.User);
        // The filter context carries the user profile and the payload metadata. The options and
        // the settings projector both receive it, so templated settings resolve against this item.
        var filterContext = buildFilter(context, profile);
        var authorisation = ClientAuthorisationFactory.FromSessionOrDefault(session, instanceId);
        var overrides = IntegrationSettingsOverrides.FromSession(session, instanceId);
        var options = new IntegrationOptions(filterContext, authorisation, overrides);
        var integration = await _integrationProviderResolver.ForInstance(instanceId, cancellationToken);
        var uploadProvider = integration.UploadActions.CreateActionProvider(stage.Settings.ActionId, options);
        var template = await uploadProvider.GetUploadDefaultPropertiesTemplate(cancellationToken);
        // The item comes from the event repository by id, and its FileId picks the stored file;
        // branches use that file as an IFile or as an IBundle.
        var item = _repository.Get<Item.Item>(context.ItemId);
        var file = _files.Get(item.FileId);
        
        // The projection runs before the switch, and every branch uploads with this same template
        // object.
        new IntegrationUploadSettingsProjector(_logger.ToExtensionsLogger(), filterContext)
            .ProjectTo(stage.Settings, template);
        
        // Indexed packs the whole file into one bundle file, Processed sends attachments,
        // artefacts and the subject, Selected follows the payload's file selection, and Subject
        // sends only the subject.
        switch (stage.Selected.OutputFormat)
        {
            case DirectoryOutputFormat.Indexed:
                return await uploadBundle(context, integration, uploadProvider, template, file, cancellationToken);
            case DirectoryOutputFormat.Processed:
                return await uploadAll(context, integration, uploadProvider, template, file, cancellationToken);
            case DirectoryOutputFormat.Selected:
                return await uploadSelected(context, integration, uploadProvider, template, file, cancellationToken);
            case DirectoryOutputFormat.Subject:
                return await uploadSubject(context, integration, uploadProvider, template, file, cancellationToken);
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// The order is attachments, then artefacts other than thumbnails, then the subject. The first
    /// upload whose status is not Success returns an Error result carrying that task, and uploads
    /// already made are not undone.
    /// </summary>
    private async Task<UploadStageResult> uploadAll(ProcessorStageContext context, IIntegrationProvider integration,
        IIntegrationUploadActionProvider uploadProvider,
        UploadDefaultPropertiesTemplate template, IFile file, CancellationToken cancellationToken)
    {
        foreach (var attachment in file.Attachments)
        {
            var uploaded = await uploadAttachment(integration, uploadProvider, attachment, template, context,
                cancellationToken);

            if (uploaded.StatusCode != PriraTor.IntegrationServices.Client.UploadTaskStatus.Success)
            {
                return new UploadStageResult
                {
                    Id = context.Stage.Id,
                    Integration = integration.InstanceId,
                    Result = uploaded,
                    State = StageStatus.Error
                };
            }
        }

        foreach (var artefact in file.Artefacts)
        {
            if (!shouldOutputArtefact(artefact))
            {
                _logger.Debug("Artefact {artefactId} is not exportable. Skipping");
                continue;
            }

            var uploaded =
                await uploadArtefact(integration, uploadProvider, artefact, template, context, cancellationToken);

            if (uploaded.StatusCode != PriraTor.IntegrationServices.Client.UploadTaskStatus.Success)
            {
                return new UploadStageResult
                {
                    Id = context.Stage.Id,
                    Integration = integration.InstanceId,
                    Result = uploaded,
                    State = StageStatus.Error
                };
            }
        }

        // Once every attachment and artefact has succeeded, the stage outcome is whatever the
        // subject upload returns.
        return await uploadSubject(context, integration, uploadProvider, template, file, cancellationToken);
    }

    /// <summary>
    /// Only the thumbnail type is filtered, so preview artefacts and every other type are uploaded
    /// as well.
    /// </summary>
    private bool shouldOutputArtefact(IArtefact artefact)
    {
        if (artefact.Info.Type == ThumbnailType)
            return false;

        return true;
    }

    /// <summary>
    /// With Original only, the original's result is returned. With Preview only, the preview's
    /// result is returned, or the original's when the bundle has no preview artefact. With both,
    /// the original is uploaded first and the preview's result replaces it. With neither, this
    /// pre-built Error with a null Result is returned.
    /// </summary>
    private async Task<UploadStageResult> uploadSubject(ProcessorStageContext context, IIntegrationProvider integration,
        IIntegrationUploadActionProvider uploadProvider,
        UploadDefaultPropertiesTemplate template, IBundle bundle, CancellationToken cancellationToken)
    {
        var result = new UploadStageResult
        {
            Id = context.Stage.Id,
            Integration = integration.InstanceId,
            Result = null,
            State = StageStatus.Error
        };

        if (Stage.Selected.Subject.Original)
        {
            result = await uploadOriginalSubject(context, integration, uploadProvider, template, bundle,
                cancellationToken);
        }

        if (Stage.Selected.Subject.Preview)
        {
            var preview =  await uploadPreviewSubject(context, integration, uploadProvider, template, bundle,
                cancellationToken);

            // The fallback runs only when the original was not already sent, so the subject is
            // never uploaded twice.
            if (preview == null && !Stage.Selected.Subject.Original)
            {
                result = await uploadOriginalSubject(context, integration, uploadProvider, template, bundle,
                    cancellationToken);
            }
            else
                result = preview;
        }
        
        return result;
    }

    private async Task<UploadStageResult?> uploadPreviewSubject(ProcessorStageContext context,
        IIntegrationProvider integration,
        IIntegrationUploadActionProvider uploadProvider,
        UploadDefaultPropertiesTemplate template,
        IBundle bundle,
        CancellationToken cancellationToken)
    {
        var config = context.Stage as IntegrationUploadStage;
        // Only the first artefact of the preview type is used; returning null tells uploadSubject
        // that there is no preview to send.
        var preview = bundle.Artefacts.FirstOrDefault(a => a.Info.Type == PreviewFileType);

        if (preview == null)
            return null;

        var name = await getNewName(context, config.Naming.Subject, bundle.Subject.Name);
        // The name follows the subject's naming, but it takes the preview's extension. For
        // example, subject scan.tif named Doc.tif with preview p.pdf becomes Doc.pdf.
        name = Path.ChangeExtension(name, Path.GetExtension(preview.Info.Name));

        // The stream is disposed when the method returns, which is after UploadFile has finished
        // with it.
        await using var stream = preview.Open();
        var info = new UploadFileInfo
        {
            Name = name,
            Length = preview.Info.Length,
            Stream = stream
        };

        return await UploadFile(context, integration, uploadProvider, template, info, cancellationToken);
    }
    
    private async Task<UploadStageResult> uploadOriginalSubject(ProcessorStageContext context,
        IIntegrationProvider integration,
        IIntegrationUploadActionProvider uploadProvider,
        UploadDefaultPropertiesTemplate template,
        IBundle bundle,
        CancellationToken cancellationToken)
    {
        var config = context.Stage as IntegrationUploadStage;

        var name = await getNewName(context, config.Naming.Subject, bundle.Subject.Name);

        // The subject is sent under the name produced by the subject naming template, or under its
        // own name when the template is empty.
        await using var stream = bundle.Subject.Open();
        var info = new UploadFileInfo
        {
            Name = name,
            Length = bundle.Subject.Length,
            Stream = stream
        };

        return await UploadFile(context, integration, uploadProvider, template, info, cancellationToken);
    }

    private async Task<IntegrationServices.Client.UploadTask?> uploadArtefact(IIntegrationProvider integration,
        IIntegrationUploadActionProvider uploadProvider,
        IArtefact artefact,
        UploadDefaultPropertiesTemplate template,
        ProcessorStageContext context,
        CancellationToken cancellationToken)
    {
        await using var stream = artefact.Open();
        var info = new UploadFileInfo
        {
            Name = artefact.Info.Name,
            Length = artefact.Info.Length,
            Stream = stream
        };

        // Only the provider's task is returned; callers compare its StatusCode against Success.
        var uploaded = await UploadFile(context, integration, uploadProvider, template, info, cancellationToken);

        return uploaded.Result;
    }

    private async Task<IntegrationServices.Client.UploadTask?> uploadAttachment(IIntegrationProvider integration,
        IIntegrationUploadActionProvider uploadProvider,
        IAttachment attachment,
        UploadDefaultPropertiesTemplate template,
        ProcessorStageContext context,
        CancellationToken cancellationToken)
    {
        await using var stream = attachment.Open();
        UploadFileInfo info = new UploadFileInfo
        {
            Name = attachment.Info.Name,
            Length = attachment.Info.Length,
            Stream = stream
        };

        var uploaded = await UploadFile(context, integration, uploadProvider, template, info, cancellationToken);
        return uploaded.Result;
    }

    private async Task<UploadStageResult> uploadBundle(ProcessorStageContext context, IIntegrationProvider integration,
        IIntegrationUploadActionProvider uploadProvider, UploadDefaultPropertiesTemplate template,
        IFile file, CancellationToken cancellationToken)
    {
        // GetTempFileName creates an empty file, and the bundle imports into it.
        var temp = new FileInfo(Path.GetTempFileName());

        // The using block disposes the bundle, ending the import's use of the temp file, before
        // the file is reopened for upload.
        using (var bundle = new IndexedBundle(temp.FullName))
        {
            await bundle.Import(file, cancellationToken);
        }

        // Cancellation is checked between the import and the upload, so a cancelled run sends
        // nothing.
        cancellationToken.ThrowIfCancellationRequested();

        await using var stream = temp.Open(FileMode.Open);

        UploadFileInfo info = new UploadFileInfo
        {
            Name = $"{file.Id}.ewb",
            Length = temp.Length,
            Stream = stream
        };

        return await UploadFile(context, integration, uploadProvider, template, info, cancellationToken);
    }

    private async Task<UploadStageResult> UploadFile(ProcessorStageContext context, IIntegrationProvider integration,
        IIntegrationUploadActionProvider uploadProvider, UploadDefaultPropertiesTemplate template,
        UploadFileInfo fileInfo, CancellationToken cancellationToken)
    {
        // The pessimistic strategy stops awaiting the delegate after five minutes, even if the
        // provider ignores its token. The policy then throws TimeoutRejectedException and cancels
        // the token it passed in.
        var timeout = Policy.TimeoutAsync(TimeSpan.FromMinutes(5), TimeoutStrategy.Pessimistic);
        var result =
            await timeout.ExecuteAsync(async (timeoutCancellation) =>
                await uploadProvider.UploadDocument(template, fileInfo, timeoutCancellation), cancellationToken);

        var processorStageResult = new UploadStageResult
        {
            Id = context.Stage.Id,
            Integration = integration.InstanceId,
        };

        // A null task from the provider gives an Error result with no Result set.
        if (result == null)
        {
            _logger.Error("Upload failed to return in a timely manner");
            processorStageResult.State = StageStatus.Error;
            return processorStageResult;
        }

        // The log uses the task id when it has one, and otherwise the integration's name.
        var uploadId = result.Id?.ToString() ?? integration.Name;

        switch (result.StatusCode)
        {
            case PriraTor.IntegrationServices.Client.UploadTaskStatus.Error:
            case PriraTor.IntegrationServices.Client.UploadTaskStatus.Cancelled:
                _logger.Error("Upload {uploadId} failed. {message}", uploadId, result.StatusMessage);
                _logger.Debug("{@task}", result);
                processorStageResult.Result = result;
                processorStageResult.State = StageStatus.Error;
                break;
            case PriraTor.IntegrationServices.Client.UploadTaskStatus.Success:
                _logger.Information("Upload {uploadId} succeeded. {message}", uploadId, result.StatusMessage);
                processorStageResult.Result = result;
                processorStageResult.State = StageStatus.Success;
                break;
            // Statuses other than Error, Cancelled and Success make UploadFile return null instead
            // of a result.
            default:
                return null;
        }

        return processorStageResult;
    }

    private IFilterContext buildFilter(ProcessorStageContext context, IProfile profile)
    {
        // Each call starts a fresh default builder with the user profile and the payload metadata,
        // so contexts are never shared between executions.
        var injector = new FilterContextBuilderFactory().Default();

        var injectorBuilder = injector.AddUser(profile).AddMetadata(context.Payload.Metadata);

        return injectorBuilder.Build();
    }

    private async Task<UploadStageResult> uploadSelected(ProcessorStageContext context,
        IIntegrationProvider integration,
        IIntegrationUploadActionProvider uploadProvider,
        UploadDefaultPropertiesTemplate template,
        IFile file,
        CancellationToken cancellationToken)
    {
        foreach (var artefact in file.Artefacts)
        {
            // A null selection map means every artefact is sent; otherwise each artefact id is
            // looked up in the map. Unlike uploadAll, artefacts go before attachments here and
            // thumbnails are not filtered.
            if (context.Payload.FileSelection.Artefacts == null || context.Payload.FileSelection.Artefacts[artefact.Info.Id])
            {
                var uploaded =
                    await uploadArtefact(integration, uploadProvider, artefact, template, context, cancellationToken);

                if (uploaded.StatusCode != PriraTor.IntegrationServices.Client.UploadTaskStatus.Success)
                {
                    return new UploadStageResult
                    {
                        Id = context.Stage.Id,
                        Integration = integration.InstanceId,
                        Result = uploaded,
                        State = StageStatus.Error
                    };
                }
            }
        }

        foreach (var attachment in file.Attachments)
        {
            if (context.Payload.FileSelection.Attachments == null || context.Payload.FileSelection.Attachments[attachment.Info.Id])
            {
                var uploaded = await uploadAttachment(integration, uploadProvider, attachment, template, context,
                    cancellationToken);

                if (uploaded.StatusCode != PriraTor.IntegrationServices.Client.UploadTaskStatus.Success)
                {
                    return new UploadStageResult
                    {
                        Id = context.Stage.Id,
                        Integration = integration.InstanceId,
                        Result = uploaded,
                        State = StageStatus.Error
                    };
                }
            }
        }

        // When the subject is not selected, the stage reports Success with a null Result, even if
        // the selection sent nothing.
        if (context.Payload.FileSelection.Subject)
        {
            return await uploadSubject(context, integration, uploadProvider, template, file, cancellationToken);
        }

        return new UploadStageResult
        {
            Id = context.Stage.Id,
            Integration = integration.InstanceId,
            Result = null,
            State = StageStatus.Success
        };
    }
    
    /// <summary>
    /// An empty template keeps the old name. Otherwise the template is rendered against the payload
    /// metadata only, without the user profile that buildFilter adds, and the result takes the old
    /// name's extension. For example, a template that renders Invoice-42 with old name scan.pdf
    /// gives Invoice-42.pdf.
    /// </summary>
    private async Task<string> getNewName(ProcessorStageContext context, string nameTemplate, string oldName)
    {
        if (string.IsNullOrEmpty(nameTemplate))
        {
            _logger.Verbose("Name template not found");
            return oldName;
        }

        
        _logger.Debug("Name template {template} found. Returning updated name", nameTemplate);
        _logger.Verbose("Original: {originalName}", oldName);
    
        var filterContext = new FilterHelper((new FilterContextBuilderFactory().Default())
            .AddMetadata(context.Payload.Metadata).Build());
    
        string result = await filterContext.Process(nameTemplate, false);
        var replacedName = Path.ChangeExtension(result, Path.GetExtension(oldName));
        _logger.Verbose("New: {replacedName}", replacedName);
        
        return replacedName;
    }
}
