using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Documents.Contexts;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Jobs.Kfis.States
{
	/// <summary>
	/// Methods that begin the process of moving the current KFI state to its next state. 
	/// </summary>
	internal static class KfiProfileStateExtensions
	{
		/// <summary>
		/// Move to the aborted state.
		/// </summary>
		public static void TransitionToAborted(
			this IKfiProfileState state, 
			IProfileContext profile_context,
			IMemoryServices memory_services,
			ILogger logger
		)
		{
			// The state is replaced before the view is told to stop, so callbacks from the view
			// find the aborted state.
			profile_context.SetState(new AbortedState(state.Kfi, state.KfiContext, memory_services, logger));
			profile_context.ProfileViewManager.KfiStopped(state.KfiContext);
		}

		/// <summary>
		/// Move to the deleted state.
		/// </summary>
		public static void TransitionToDeleted(
			this IKfiProfileState state, 
			IProfileContext profile_context,
			global::PriraTor.Documents.OutputDocumentResult delete_result
		)
		{
			// Terminal transition; unlike idle and abort, the view manager is not notified here.
			profile_context.SetState(new DeletedState(state.Kfi, state.KfiContext, delete_result));
		}

		/// <summary>
		/// Move to the idle state.
		/// </summary>
		public static void TransitionToIdle(
			this IKfiProfileState state, 
			IProfileContext profile_context,
			bool ready_for_submit,
			IMemoryServices memory_services,
			ILogger logger
		)
		{
			// ready_for_submit is passed to the view when input resumes.
			profile_context.SetState(new IdleState(state.Kfi, state.KfiContext, memory_services, logger));
			profile_context.ProfileViewManager.KfiResumeInput(ready_for_submit);
		}

		/// <summary>
		/// Move to the redirected state.
		/// </summary>
		public static void TransitionToRedirected(
			this IKfiProfileState state, 
			IProfileContext profile_context,
			global::PriraTor.Documents.OutputDocumentResult redirect_result
		)
		{
			profile_context.SetState(new RedirectedState(state.Kfi, state.KfiContext, redirect_result));
		}

		/// <summary>
		/// Move to the submitted state.
		/// </summary>
		public static void TransitionToSubmitted(
			this IKfiProfileState state, 
			IProfileContext profile_context,
			SubmitDocumentResult submit_result
		)
		{
			profile_context.SetState(new SubmittedState(state.Kfi, state.KfiContext, submit_result));
		}
	}
}
