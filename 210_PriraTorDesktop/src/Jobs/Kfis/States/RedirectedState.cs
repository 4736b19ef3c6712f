/*
 * Records a document that has been redirected, holding the KFI, its context and the
 * OutputDocumentResult from the redirect. IdleState and ProcessState enter it through
 * TransitionToRedirected after a successful redirect. Every action method and Process throws, and
 * none of them moves the profile to another state, so this state serves only as a container for
 * those three values.
 */
using System;
using System.Threading.Tasks;
using PriraTor.Configuration.Models;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Desktop.Jobs.Kfis.Actions;
using PriraTor.Documents;

namespace PriraTor.Desktop.Jobs.Kfis.States
{
    internal class RedirectedState : IKfiProfileState
	{
        /// <summary>
        /// The KFI and context carried over from the state that performed the redirect.
        /// </summary>
        public KfiConfiguration Kfi { get; }

        public KfiContext KfiContext { get; }

        /// <summary>
        /// The successful result of the redirect, as returned by the core operation.
        /// </summary>
        public OutputDocumentResult DocumentResult { get; }

		/// <summary>
		/// Stores the three values as given, with no checks.
		/// </summary>
		public RedirectedState(KfiConfiguration kfi, KfiContext kfi_context, OutputDocumentResult document_result)
		{
            Kfi = kfi;
            KfiContext = kfi_context;
            DocumentResult = document_result;
		}

		public Task Process(IProfileContext profile_context)
		{
			throw new NotImplementedException();
		}

		public Task SwitchKfi(IProfileContext profile_context, SwitchKfiAction options)
		{
			throw new NotImplementedException();
		}

		public Task MoveToField(IProfileContext profile_context, MoveToFieldAction options)
		{
			throw new NotImplementedException();
		}

		public Task NextField(IProfileContext profile_context, NextFieldAction options)
		{
			throw new NotImplementedException();
		}

		public Task BrowseForValue(IProfileContext profile_context, BrowseForValueAction options)
		{
			throw new NotImplementedException();
		}

		public Task RecogniseAdhocZone(IProfileContext profile_context, RecogniseAdhocZoneAction options)
		{
			throw new NotImplementedException();
		}

		public Task SubmitDocument(IProfileContext profile_context, SubmitDocumentAction options)
		{
			throw new NotImplementedException();
		}

		public Task DeleteDocument(IProfileContext profile_context, DeleteDocumentAction options)
		{
			throw new NotImplementedException();
		}

		public Task RedirectDocument(IProfileContext profile_context, RedirectDocumentAction options)
		{
			throw new NotImplementedException();
		}

		public Task Abort(IProfileContext profile_context, AbortProfilingAction options)
		{
			throw new NotImplementedException();
		}

		public Task EmailDocument(IProfileContext profile_context, EmailDocumentAction options)
		{
			throw new NotImplementedException();
		}

		public Task ResetField(IProfileContext profile_context, ResetFieldAction options)
		{
			throw new NotImplementedException();
		}

		public Task EnsureFieldsInitialised(IProfileContext profile_context, EnsureFieldsInitialisedAction options)
		{
			throw new NotImplementedException();
		}

		public Task ToggleOmrValue(IProfileContext profile_context, ToggleOmrValueAction options)
		{
			throw new NotImplementedException();
		}

		public Task DocumentModified(IProfileContext profile_context, DocumentModifiedAction options)
		{
			// Unlike the other methods, which throw NotImplementedException, this one throws
			// NotSupportedException.
			throw new NotSupportedException();
		}
	}
}
