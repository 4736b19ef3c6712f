/*
 * Runs one KFI processing pass for the current document and picks the profile's next state from
 * the outcome. Process reports processing to the view, builds the options, placeholder replacer
 * and manager, awaits Execute, and then dispatches on the outcome: it returns to idle, redirects,
 * or submits. Each output path takes a batch snapshot first and rolls back to it with UndoTo when
 * the operation fails or throws; a rethrown exception lands in Process's catch blocks, which log
 * it and return to idle. DocumentModified is the one action method here that does any work.
 */
using System;
using System.Threading.Tasks;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Kfis.Managers;
using PriraTor.Desktop.Jobs.Kfis.Actions;
using PriraTor.Desktop.Jobs.Placeholders;
using PriraTor.Documents;
using PriraTor.Kfis.Managers;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Jobs.Kfis.States
{
	/// <summary>
	/// KFI State. 
	/// 
	/// Runs the KFI processing and moves to the next state based on the outcome.
	/// </summary>
	internal class ProcessState : IKfiProfileState
	{
		/// <summary>
		/// Handed on to the managers and to every state this one transitions to.
		/// </summary>
		private readonly IMemoryServices _memoryServices;
		private readonly ILogger _logger;

		public KfiConfiguration Kfi { get; }

		public KfiContext KfiContext { get; }

		public ProcessState(KfiConfiguration kfi, KfiContext kfi_context, IMemoryServices memory_services, ILogger logger)
		{
			Kfi = kfi;
			KfiContext = kfi_context;
			_memoryServices = memory_services;
			_logger = logger;
		}

		/// <summary>
		/// Every exception is caught, so the returned task completes normally, and every outcome
		/// and caught exception ends with a transition out of this state.
		/// </summary>
		public async Task Process(IProfileContext profile_context)
		{
			try
			{
				// The view is told that processing has started before any work, and stays in that
				// mode until a transition resumes input or stops the KFI.
				profile_context.Job.ProfileViewManager.KfiProcessing(KfiContext);

				ProcessKfiOptions processKfiOptions = KfiProfileCore.GetProcessKfiOptions(
					profile_context.Job.JobConfiguration, 
					Kfi, 
					profile_context.Document, 
					profile_context.DocumentOutputState.SourceIndexFile, 
					profile_context.DocumentOutputState.ZoneExceptionsFile
				);

				var placeholderReplacer = KfiPlaceholderReplacerFactory.CreateFromProfileContext(profile_context, KfiContext, false, _logger);

				var managerFactory = new KfiManagerFactory(KfiContext, profile_context, _memoryServices, _logger);
				var kfiManager = managerFactory.Create();
				KfiProcessResult kfi_result = await kfiManager.Execute(KfiContext, placeholderReplacer, processKfiOptions, profile_context.CancellationToken);

				// Continue returns to idle ready for submit. Abort and any unlisted outcome return
				// to idle not ready.
				switch (kfi_result.Outcome)
				{
					case KfiProcessOutcome.Continue:
						this.TransitionToIdle(profile_context, true, _memoryServices, _logger);
						break;

					case KfiProcessOutcome.RedirectToException:
						HandleRedirectExceptionDocument(profile_context, kfi_result);
						break;

					case KfiProcessOutcome.RedirectToJob:
						HandleManualRedirectGridDocument(profile_context);
						break;

					case KfiProcessOutcome.Submit:
						await HandleSubmit(profile_context);
						break;

					case KfiProcessOutcome.Abort:
					default:
						this.TransitionToIdle(profile_context, false, _memoryServices, _logger);
						break;
				}
			}
			catch (OperationCanceledException ex)
			{
				_logger.LogError("{ex}", ex);
				this.TransitionToIdle(profile_context, false, _memoryServices, _logger);
			}
			catch (Exception ex)
			{
				_logger.LogError("{ex}", ex);

				// This catch also receives exceptions rethrown by the redirect and submit handlers
				// after they have rolled back the batch.
				System.Windows.MessageBox.Show(ex.Message, "KFI Processing Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);

				this.TransitionToIdle(profile_context, false, _memoryServices, _logger);
			}
		}

		/// <summary>
		/// SendToExceptionsField takes precedence: RedirectToJob is consulted only when no
		/// exception field is set. When the target job cannot be found, no snapshot is taken, the
		/// index stays -1, and that value reaches UndoTo in the failure branch.
		/// </summary>
		private void HandleRedirectExceptionDocument(IProfileContext profile_context, KfiProcessResult process_result)
		{
			OutputDocumentResult result;

			var pre_exception_snapshot_index = -1;

			if (process_result.SendToExceptionsField is not null)
			{
				pre_exception_snapshot_index = profile_context.Job.BatchContext.Batch.AddSnapshot("Redirect to Field Exception", profile_context.Job.ViewManager.ViewedPageIndex);

				try
				{
					result = KfiProfileCore.RedirectDocumentToFieldException(
						profile_context.AppContext,
						profile_context.Job,
						KfiContext,
						process_result.SendToExceptionsField,
						profile_context.BatchPropertiesForKfi,
						profile_context.Document,
						profile_context.DocumentOutputState,
						profile_context.EventNotifier,
						profile_context.CancellationToken,
						_memoryServices,
						_logger
					);
				}
				catch
				{
					// Rolls back any partial batch changes before letting Process's catch handle
					// the error.
					profile_context.Job.BatchContext.Batch.UndoTo(pre_exception_snapshot_index);
					throw;
				}
			}
			else
			{
				// A null RedirectToJob resolves to no job. The error text then names an empty job,
				// giving "Job '' does not exist."
				var redirect_to_job = process_result.RedirectToJob is not null ?
					profile_context.AppContext.AppConfig.Jobs.ItemOrNullByNamedReference(process_result.RedirectToJob) :
					null;

				if (redirect_to_job is null)
				{
					result = new OutputDocumentResult()
					{
						Success = false,
						ErrorMessage = $"Unable to redirect document, Job '{process_result.RedirectToJob?.Name}' does not exist.",
					};
				}
				else
				{
					pre_exception_snapshot_index = profile_context.Job.BatchContext.Batch.AddSnapshot("Redirect to Job", profile_context.Job.ViewManager.ViewedPageIndex);

					try
					{
						result = KfiProfileCore.RedirectDocumentToJob(
							profile_context.AppContext,
							profile_context.Job,
							redirect_to_job,
							KfiContext,
							profile_context.BatchPropertiesForKfi,
							profile_context.Document,
							profile_context.DocumentOutputState,
							profile_context.EventNotifier,
							profile_context.OwnerWindow,
							profile_context.CancellationToken,
							_memoryServices,
							_logger,
							string.Empty
						);
					}
					catch
					{
						profile_context.Job.BatchContext.Batch.UndoTo(pre_exception_snapshot_index);
						throw;
					}
				}
			}

			if (result.Success)
			{
				this.TransitionToRedirected(profile_context, result);
			}
			else
			{
				// The message is suppressed for a user cancellation or an empty error. The batch
				// is still rolled back and the profile returns to idle not ready.
				if (!result.UserCancelled && !string.IsNullOrEmpty(result.ErrorMessage))
				{
					System.Windows.MessageBox.Show(result.ErrorMessage, "Redirect Document Failed", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
				}

				profile_context.Job.BatchContext.Batch.UndoTo(pre_exception_snapshot_index);

				this.TransitionToIdle(profile_context, false, _memoryServices, _logger);
			}
		}

		/// <summary>
		/// The snapshot is taken before the awaited submit, so both a failed result and an
		/// exception restore the batch. A failed submit returns to idle with ready_for_submit true,
		/// whereas failed redirects pass false.
		/// </summary>
		private async Task HandleSubmit(IProfileContext profile_context)
		{
			// NOTE: We need to store the snapshot/index and restore in the case of a failure.
			int snapshot_index = profile_context.Job.BatchContext.Batch.AddSnapshot("Submit Document", profile_context.Job.ViewManager.ViewedPageIndex);

			try
			{
				var submit_result = await KfiProfileCore.SubmitDocument(
					profile_context.AppContext,
					profile_context.Job,
					KfiContext,
					KfiContext.GlobalVariables,
					profile_context.BatchPropertiesForKfi,
					profile_context.Document,
					profile_context.DocumentOutputState,
					profile_context.EventNotifier,
					profile_context.OwnerWindow,
					profile_context.Job.ItemProgressFactory,
					_memoryServices,
					_logger);

				if (submit_result.Success)
				{
					this.TransitionToSubmitted(profile_context, submit_result);
				}
				else
				{
					profile_context.Job.BatchContext.Batch.UndoTo(snapshot_index);

					// When the result has no message, a fallback text is shown. The title is
					// prefixed with the application instance name.
					System.Windows.MessageBox.Show(
						!string.IsNullOrEmpty(submit_result.ErrorMessage) ? submit_result.ErrorMessage : "The reason for failure is unknown. Please check the error logs",
						ApplicationInstance.ApplicationInfo.ApplicationInstanceName + " - Submit Document Failed",
						System.Windows.MessageBoxButton.OK,
						System.Windows.MessageBoxImage.Error
					);

					this.TransitionToIdle(profile_context, true, _memoryServices, _logger);
				}
			}
			catch
			{
				profile_context.Job.BatchContext.Batch.UndoTo(snapshot_index);
				throw;
			}
		}

		/// <summary>
		/// Lets UserRedirectDocumentToJob choose the target job. A failure undoes the batch and
		/// returns to idle not ready without showing a message; an exception undoes the batch and
		/// propagates.
		/// </summary>
		public void HandleManualRedirectGridDocument(IProfileContext profile_context)
		{
			int snapshot_index = profile_context.Job.BatchContext.Batch.AddSnapshot("Manual Redirect Grid Document", profile_context.Job.ViewManager.ViewedPageIndex);

			try
			{
				// NOTE: UserRedirectDocumentToJob controls how the job is determined.
				OutputDocumentResult result = KfiProfileCore.UserRedirectDocumentToJob(
					profile_context.AppContext,
					profile_context.Job,
					KfiContext,
					profile_context.BatchPropertiesForKfi,
					profile_context.Document,
					profile_context.DocumentOutputState,
					profile_context.EventNotifier,
					profile_context.OwnerWindow,
					profile_context.CancellationToken,
					_memoryServices,
					_logger
				);

				if (result.Success)
				{
					this.TransitionToRedirected(profile_context, result);
				}
				else
				{
					profile_context.Job.BatchContext.Batch.UndoTo(snapshot_index);

					this.TransitionToIdle(profile_context, false, _memoryServices, _logger);
				}
			}
			catch
			{
				profile_context.Job.BatchContext.Batch.UndoTo(snapshot_index);
				throw;
			}
		}

		public Task SwitchKfi(IProfileContext profile_context, SwitchKfiAction options)
		{
			throw new System.NotImplementedException();
		}

		public Task MoveToField(IProfileContext profile_context, MoveToFieldAction options)
		{
			throw new System.NotImplementedException();
		}

		public Task NextField(IProfileContext profile_context, NextFieldAction options)
		{
			throw new System.NotImplementedException();
		}

		public Task BrowseForValue(IProfileContext profile_context, BrowseForValueAction options)
		{
			throw new System.NotImplementedException();
		}

		public Task RecogniseAdhocZone(IProfileContext profile_context, RecogniseAdhocZoneAction options)
		{
			throw new System.NotImplementedException();
		}

		public Task SubmitDocument(IProfileContext profile_context, SubmitDocumentAction options)
		{
			throw new System.NotImplementedException();
		}

		public Task DeleteDocument(IProfileContext profile_context, DeleteDocumentAction options)
		{
			throw new System.NotImplementedException();
		}

		public Task RedirectDocument(IProfileContext profile_context, RedirectDocumentAction options)
		{
			throw new System.NotImplementedException();
		}

		public Task Abort(IProfileContext profile_context, AbortProfilingAction options)
		{
			throw new System.NotImplementedException();
		}

		public Task EmailDocument(IProfileContext profile_context, EmailDocumentAction options)
		{
			throw new System.NotImplementedException();
		}

		public Task ResetField(IProfileContext profile_context, ResetFieldAction options)
		{
			throw new System.NotImplementedException();
		}

		public Task EnsureFieldsInitialised(IProfileContext profile_context, EnsureFieldsInitialisedAction options)
		{
			throw new System.NotImplementedException();
		}

		public Task ToggleOmrValue(IProfileContext profile_context, ToggleOmrValueAction options)
		{
			throw new System.NotImplementedException();
		}

		/// <summary>
		/// Does the same work as the idle state's handler: rebuilds the batch and document
		/// summaries and lets a new manager apply them while processing is current. It does not
		/// change state.
		/// </summary>
		public Task DocumentModified(IProfileContext profile_context, DocumentModifiedAction options)
		{
			var batchContext = profile_context.Job.BatchContext;
			KfiProfileCore.CreateBatchSummary(batchContext);

			var document_summary = KfiProfileCore.CreateDocumentSummary(
				profile_context.AppContext,
				profile_context.Job,
				profile_context.DocumentOutputState,
				batchContext,
				profile_context.Document
			);

			var managerFactory = new KfiManagerFactory(KfiContext, profile_context, _memoryServices, _logger);
			var kfiManager = managerFactory.Create();
			kfiManager.HandleDocumentChanges(KfiContext, document_summary);

			return Task.CompletedTask;
		}
	}
}
