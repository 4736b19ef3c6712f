/*
 * Completes SubmittedState with action handlers that each throw NotSupportedException. They throw
 * directly rather than return a faulted Task, so the exception reaches the caller at the call
 * itself, before anything is awaited. No handler reads its context or options or changes any
 * state, so once a document is in this state every profiling action is refused.
 */
using PriraTor.Desktop.Jobs.Kfis.Actions;

namespace PriraTor.Desktop.Jobs.Kfis.States
{
    /// <summary>
    /// The rest of the submitted state (written for the build): like the other end states (DeletedState,
    /// RedirectedState), a submitted document takes no further profiling action.
    /// </summary>
    internal partial class SubmittedState
    {
        /// <summary>
        /// Process throws like every handler below, so a caller must check the state before asking
        /// this one to run.
        /// </summary>
        public Task Process(IProfileContext profile_context)
        {
            throw new NotSupportedException();
        }

        public Task SwitchKfi(IProfileContext profile_context, SwitchKfiAction options)
        {
            throw new NotSupportedException();
        }

        public Task MoveToField(IProfileContext profile_context, MoveToFieldAction options)
        {
            throw new NotSupportedException();
        }

        public Task NextField(IProfileContext profile_context, NextFieldAction options)
        {
            throw new NotSupportedException();
        }

        public Task BrowseForValue(IProfileContext profile_context, BrowseForValueAction options)
        {
            throw new NotSupportedException();
        }

        public Task RecogniseAdhocZone(IProfileContext profile_context, RecogniseAdhocZoneAction options)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A second submit is refused the same way, so it surfaces as an exception rather than as a
        /// repeated submission.
        /// </summary>
        public Task SubmitDocument(IProfileContext profile_context, SubmitDocumentAction options)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Delete and redirect also throw, so none of these handlers leads out of this state.
        /// </summary>
        public Task DeleteDocument(IProfileContext profile_context, DeleteDocumentAction options)
        {
            throw new NotSupportedException();
        }

        public Task RedirectDocument(IProfileContext profile_context, RedirectDocumentAction options)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Abort throws as well, so a caller that aborts whatever the state must catch
        /// NotSupportedException or check the state first.
        /// </summary>
        public Task Abort(IProfileContext profile_context, AbortProfilingAction options)
        {
            throw new NotSupportedException();
        }

        public Task EmailDocument(IProfileContext profile_context, EmailDocumentAction options)
        {
            throw new NotSupportedException();
        }

        public Task ResetField(IProfileContext profile_context, ResetFieldAction options)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// EnsureFieldsInitialised throws too, so it can't be used as a harmless call on a
        /// submitted document.
        /// </summary>
        public Task EnsureFieldsInitialised(IProfileContext profile_context, EnsureFieldsInitialisedAction options)
        {
            throw new NotSupportedException();
        }

        public Task ToggleOmrValue(IProfileContext profile_context, ToggleOmrValueAction options)
        {
            throw new NotSupportedException();
        }

    }
}
