/*
 * Represents a document once it has been deleted. It keeps the KFI configuration, its context and
 * the output document result exactly as passed to the constructor. Nothing can change them
 * afterwards.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Documents;

namespace PriraTor.Desktop.Jobs.Kfis.States;

/// <summary>
/// state for a document that has been deleted
/// </summary>
internal class DeletedState : IKfiProfileState
{
    public KfiConfiguration Kfi { get; }
    public KfiContext KfiContext { get; }
    /// <summary>
    /// Outcome of the output step, kept for whoever holds this state.
    /// </summary>
    public OutputDocumentResult DocumentResult { get; }

    /// <summary>
    /// Stores the arguments as given, without null checks.
    /// </summary>
    public DeletedState(KfiConfiguration kfi, KfiContext kfi_context, OutputDocumentResult document_result)
    {
        Kfi = kfi;
        KfiContext = kfi_context;
        DocumentResult = document_result;
    }

    public Task Process(IProfileContext profile_context)
    {
        throw new NotImplementedException();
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
        throw new NotImplementedException();
    }

    public Task ToggleOmrValue(IProfileContext profile_context, Actions.ToggleOmrValueAction options)
    {
        throw new NotImplementedException();
    }

    public Task DocumentModified(IProfileContext profile_context, Actions.DocumentModifiedAction options)
    {
        // A deleted document rejects modification notices with NotSupportedException, so edits
        // must not be forwarded once the document reaches this state.
        throw new NotSupportedException();
    }
}
