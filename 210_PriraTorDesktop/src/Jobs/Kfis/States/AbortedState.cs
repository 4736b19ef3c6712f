/*
 * Restarts KFI processing for a document. Process looks the KFI up again by Uid in the current app
 * configuration and builds a fresh KFI context that carries over the old context's global
 * variables. It then tells the profile view manager the KFI changed, installs a new ProcessState
 * on the output target and runs it. If the KFI is no longer configured, it reports a target error
 * and returns without changing state. EnsureFieldsInitialised does nothing here.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Kfis.Contexts;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Jobs.Kfis.States;

/// <summary>
/// state to restart processing from the start - e.g. if new files to process are detected
/// </summary>
internal class AbortedState : IKfiProfileState
{
    /// <summary>
    /// Handed on unchanged to the ProcessState created on restart.
    /// </summary>
    private readonly IMemoryServices _memoryServices;
    private readonly ILogger _logger;

    public KfiConfiguration Kfi { get; }
    /// <summary>
    /// The previous context: its configuration says which KFI to reload, and its global variables
    /// survive into the new context.
    /// </summary>
    public KfiContext KfiContext { get; }

    public AbortedState(KfiConfiguration kfi, KfiContext kfi_context, IMemoryServices memory_services, ILogger logger)
    {
        _memoryServices = memory_services;
        _logger = logger;
        Kfi = kfi;
        KfiContext = kfi_context;
    }

    public Task Process(IProfileContext profile_context)
    {
        return RestartProcessing(profile_context);
    }

    private Task RestartProcessing(IProfileContext profile_context)
    {
        _logger.LogInformation("Restarting KFI processing");

        // The lookup uses the Uid, so a KFI that was renamed still matches, while one removed from
        // the configuration gives null; the name is used only in the error text.
        var kfi_ref = KfiContext.KfiConfiguration.ToNamedReference();
        var kfi = profile_context.AppContext.AppConfig.Kfis.ItemOrNullByUid(kfi_ref.Uid);

        if (kfi == null)
        {
            profile_context.Job.ViewManager.DetermineTargetError($"Could not find target KFI '{kfi_ref.Name}'.");
            return Task.CompletedTask;
        }

        // profile_context.Document searches the batch by Guid and throws if the document is no
        // longer in it.
        var context = KfiProfileCore.CreateKfiContext(profile_context.AppContext,
                                                      profile_context.Job,
                                                      profile_context.Document.Guid,
                                                      profile_context.DocumentOutputState,
                                                      kfi,
                                                      KfiContext.GlobalVariables,
                                                      profile_context.EventNotifier,
                                                      _logger);

        // The view manager hears of the new context before processing starts, with the names
        // copied into an array.
        profile_context.Job.ProfileViewManager.KfiChanged(context, profile_context.AllowChangeOfKfi, profile_context.AvailableKfiNames.ToArray());

        var processor = new ProcessState(kfi, context, _memoryServices, _logger);

        // The ProcessState is installed on the output target before its Process runs, so the
        // target already holds it while processing is under way.
        profile_context.SetState(processor);

        // Returning ProcessState's task makes a caller awaiting the restart wait for the new
        // processing pass.
        return processor.Process(profile_context);
    }

    public Task SwitchKfi(IProfileContext profile_context, Actions.SwitchKfiAction options)
    {
        throw new NotImplementedException();
    }

    public Task MoveToField(IProfileContext profile_context, Actions.MoveToFieldAction options)
    {
        throw new NotImplementedException();
    }

    public Task NextField(IProfileContext profile_context, Actions.NextFieldAction options)
    {
        throw new NotImplementedException();
    }

    public Task BrowseForValue(IProfileContext profile_context, Actions.BrowseForValueAction options)
    {
        throw new NotImplementedException();
    }

    public Task RecogniseAdhocZone(IProfileContext profile_context, Actions.RecogniseAdhocZoneAction options)
    {
        throw new NotImplementedException();
    }

    public Task SubmitDocument(IProfileContext profile_context, Actions.SubmitDocumentAction options)
    {
        throw new NotImplementedException();
    }

    public Task DeleteDocument(IProfileContext profile_context, Actions.DeleteDocumentAction options)
    {
        throw new NotImplementedException();
    }

    public Task RedirectDocument(IProfileContext profile_context, Actions.RedirectDocumentAction options)
    {
        throw new NotImplementedException();
    }

    public Task Abort(IProfileContext profile_context, Actions.AbortProfilingAction options)
    {
        throw new NotImplementedException();
    }

    public Task EmailDocument(IProfileContext profile_context, Actions.EmailDocumentAction options)
    {
        throw new NotImplementedException();
    }

    public Task ResetField(IProfileContext profile_context, Actions.ResetFieldAction options)
    {
        throw new NotImplementedException();
    }

    public Task EnsureFieldsInitialised(IProfileContext profile_context, Actions.EnsureFieldsInitialisedAction options)
    {
        // Completes at once, so a field-initialisation request in this state does nothing.
        return Task.CompletedTask;
    }

    public Task ToggleOmrValue(IProfileContext profile_context, Actions.ToggleOmrValueAction options)
    {
        throw new NotImplementedException();
    }

    public Task DocumentModified(IProfileContext profile_context, Actions.DocumentModifiedAction options)
    {
        throw new NotImplementedException();
    }
}
