/*
 * One state of the KFI profiling flow, exposing its KFI configuration and context. Process runs
 * the state's own work, and each other method handles one user action. Every method takes the
 * shared profile context plus an action object carrying that action's options. Because each
 * returns a Task, callers can await a handler before the next action. A handler can move the flow
 * to another state through IProfileContext.SetState.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Desktop.Jobs.Kfis.Actions;
using System.Threading.Tasks;

namespace PriraTor.Desktop.Jobs.Kfis.States
{
  internal interface IKfiProfileState
  {
    /// <summary>
    /// Null when the state has no KFI configuration.
    /// </summary>
    KfiConfiguration? Kfi { get; }

    KfiContext KfiContext { get; }

    Task Process(IProfileContext profile_context);

    Task SwitchKfi(IProfileContext profile_context, SwitchKfiAction options);

    Task MoveToField(IProfileContext profile_context, MoveToFieldAction options);

    Task NextField(IProfileContext profile_context, NextFieldAction options);

    Task BrowseForValue(IProfileContext profile_context, BrowseForValueAction options);

    Task RecogniseAdhocZone(IProfileContext profile_context, RecogniseAdhocZoneAction options);

    Task ResetField(IProfileContext profile_context, ResetFieldAction options);

    Task EnsureFieldsInitialised(IProfileContext profile_context, EnsureFieldsInitialisedAction options);

    Task SubmitDocument(IProfileContext profile_context, SubmitDocumentAction options);

    Task DeleteDocument(IProfileContext profile_context, DeleteDocumentAction options);

    Task EmailDocument(IProfileContext profile_context, EmailDocumentAction options);

    Task RedirectDocument(IProfileContext profile_context, RedirectDocumentAction options);

    Task Abort(IProfileContext profile_context, AbortProfilingAction options);

    Task ToggleOmrValue(IProfileContext profile_context, ToggleOmrValueAction options);

    Task DocumentModified(IProfileContext profile_context, DocumentModifiedAction options);
  }
}
