/*
 * Holds the resting point of a per-document KFI state machine, where it waits for the next user
 * action. Field, submit and initialisation actions record a user action on the shared KfiContext
 * and then hand control to a new ProcessState, which becomes the profile's current state and runs
 * the KFI. Delete and redirect first optionally validate the fields, snapshot the batch and call
 * the core operation, then either move to a Deleted or Redirected state or undo the batch and
 * resume input. SwitchKfi builds a fresh context for another KFI and processes it, while
 * EmailDocument and DocumentModified do their work without leaving this state.
 */
using System.Linq;
using System.Threading.Tasks;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Jobs.Kfis.Actions;
using PriraTor.Desktop.Jobs.Placeholders;
using PriraTor.Kfis.Managers;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Jobs.Kfis.States
{
	internal class IdleState : IKfiProfileState
	{
		/// <summary>
		/// Passed through unchanged to every ProcessState, transition and KfiManagerFactory this
		/// state creates.
		/// </summary>
		private readonly IMemoryServices _memoryServices;
		private readonly ILogger _logger;

		/// <summary>
		/// Exposed through the state interface so the transition extensions can carry the same KFI
		/// and context into the next state.
		/// </summary>
		public KfiConfiguration Kfi { get; }

		public KfiContext KfiContext { get; }

		public IdleState(KfiConfiguration kfi, KfiContext kfi_context, IMemoryServices memory_services, ILogger logger)
		{
			_memoryServices = memory_services;
			_logger = logger;
			Kfi = kfi;
			KfiContext = kfi_context;
		}

		public Task BrowseForValue(IProfileContext profile_context, BrowseForValueAction options)
		{
			// The pending action reaches ProcessState only through KfiContext, which
			// ExecuteKfiAction hands on as-is, so UserAction must be assigned before that call.
			KfiContext.UserAction = new InvokeFieldUserAction
			{
				PendingFieldValue = options.PendingFieldValue,
				FieldIndex = options.FieldIndex,
				FieldAction = new BrowseForValueUserAction()
			};

			return ExecuteKfiAction(profile_context);
		}

		public Task MoveToField(IProfileContext profile_context, MoveToFieldAction options)
		{
			// StopOnField travels with the target index to the KFI processing.
			KfiContext.UserAction = new MoveToFieldUserAction
			{
				PendingFieldValue = options.PendingFieldValue,
				MoveToFieldIndex = options.FieldIndex,
				StopOnField = options.StopOnField
			};

			return ExecuteKfiAction(profile_context);
		}

		public Task NextField(IProfileContext profile_context, NextFieldAction options)
		{
			// OverrideValidation is carried on the action, so it applies to this single step.
			KfiContext.UserAction = new NextFieldUserAction
			{
				PendingFieldValue = options.PendingFieldValue,
				OverrideValidation = options.OverrideValidation
			};

			return ExecuteKfiAction(profile_context);
		}

		public Task RecogniseAdhocZone(IProfileContext profile_context, RecogniseAdhocZoneAction options)
		{
			// The page, text selection and rectangle are wrapped as a field action against
			// FieldIndex, the same way the browse, reset and OMR toggle actions are.
			KfiContext.UserAction = new InvokeFieldUserAction
			{
				PendingFieldValue = options.PendingFieldValue,
				FieldIndex = options.FieldIndex,
				FieldAction = new AdhocZoneRecognitionUserAction
				{
					PageIndex = options.PageIndex,
					TextSelectionRange = options.TextSelectionRange,
					ZoneRectangle = options.ZoneRectangle
				}
			};

			return ExecuteKfiAction(profile_context);
		}

		public Task SubmitDocument(IProfileContext profile_context, SubmitDocumentAction options)
		{
			KfiContext.UserAction = new SubmitDocumentUserAction
			{
				PendingFieldValue = options.PendingFieldValue
			};

			return ExecuteKfiAction(profile_context);
		}

		/// <summary>
		/// The new ProcessState is installed as the profile's state before Process runs, so any
		/// action arriving during processing is routed to it. The returned task completes once
		/// ProcessState has moved the profile on to its next state.
		/// </summary>
		private Task ExecuteKfiAction(IProfileContext profile_context)
		{
			var process_state = new ProcessState(Kfi, KfiContext, _memoryServices, _logger);
			profile_context.SetState(process_state);

			return process_state.Process(profile_context);
		}

		public Task DeleteDocument(IProfileContext profile_context, DeleteDocumentAction options)
		{
			// Hack to fix #16031: KFI user action deletes document, even though required KFI fields are blank / invalid. 
			// ' Delete Document' behaves differently than 'submit Document. It does not call IKfiManager.ProcessSubmit() where the validation
			// executes normally. As such, this calls ProcessField() to execute validation, if the KFI enables it.
			if (!CanDeleteOrRedirectDocument(profile_context)) return Task.CompletedTask;

			// The snapshot is taken only after validation passes; the Undo in the failure branch
			// rolls the batch back to it.
			profile_context.Job.BatchContext.Batch.AddSnapshot("Delete Document", profile_context.Job.ViewManager.ViewedPageIndex);

			var delete_result = KfiProfileCore.DeleteDocument(
				profile_context.AppContext,
				profile_context.Job,
				KfiContext,
				profile_context.BatchPropertiesForKfi,
				profile_context.Document,
				profile_context.DocumentOutputState,
				profile_context.EventNotifier,
				profile_context.CancellationToken,
				_memoryServices,
				_logger
			);

			// On success the profile becomes a DeletedState holding the result and input is not
			// resumed; on failure the batch is undone and input resumes with ready_for_submit
			// false.
			if (delete_result.Success)
			{
				this.TransitionToDeleted(profile_context, delete_result);
			}
			else
			{
				profile_context.Job.BatchContext.Batch.Undo();
				profile_context.ProfileViewManager.KfiResumeInput(false);
			}

			return Task.CompletedTask;
		}

		public Task RedirectDocument(IProfileContext profile_context, RedirectDocumentAction options)
		{
			// Hack to fix #16031: KFI user action deletes document, even though required KFI fields are blank / invalid. 
			// ' Delete Document' behaves differently than 'submit Document. It does not call IKfiManager.ProcessSubmit() where the validation
			// executes normally. As such, this calls ProcessField() to execute validation, if the KFI enables it.
			if (!CanDeleteOrRedirectDocument(profile_context)) return Task.CompletedTask;

			profile_context.Job.BatchContext.Batch.AddSnapshot("Redirect to Job", profile_context.Job.ViewManager.ViewedPageIndex);

			// Unlike deletion, this call also receives the owner window.
			var redirect_result = KfiProfileCore.UserRedirectDocumentToJob(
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

			if (redirect_result.Success)
			{
				this.TransitionToRedirected(profile_context, redirect_result);
			}
			else
			{
				profile_context.Job.BatchContext.Batch.Undo();
				profile_context.ProfileViewManager.KfiResumeInput(false);
			}

			return Task.CompletedTask;
		}

		/// <summary>
		/// Returns true without any checks when RunFieldValidationFirst is off. Otherwise it builds
		/// the options, placeholder replacer and manager the same way ProcessState.Process does and
		/// returns the manager's verdict. When it returns false, its callers return at once: no
		/// snapshot is taken and KfiResumeInput is not called.
		/// </summary>
		private bool CanDeleteOrRedirectDocument(IProfileContext profile_context)
		{
			if (this.Kfi.RunFieldValidationFirst)
			{
				// It's fine to recreate the KFI options object.
				ProcessKfiOptions processKfiOptions = KfiProfileCore.GetProcessKfiOptions(
					profile_context.Job.JobConfiguration,
					this.Kfi,
					profile_context.Document,
					profile_context.DocumentOutputState.SourceIndexFile,
					profile_context.DocumentOutputState.ZoneExceptionsFile
				);

				var placeholderReplacer = KfiPlaceholderReplacerFactory.CreateFromProfileContext(profile_context, KfiContext, false, _logger);

				var managerFactory = new KfiManagerFactory(KfiContext, profile_context, _memoryServices, _logger);
				var kfiManager = managerFactory.Create();
				if (!kfiManager
					.EnsureFieldsAndGroupsAreValid(KfiContext, processKfiOptions, placeholderReplacer))
				{
					// Invalid, do not continue.
					return false;
				}
			}

			return true;
		}

		public Task Abort(IProfileContext profile_context, AbortProfilingAction options)
		{
			this.TransitionToAborted(profile_context, _memoryServices, _logger);

			return Task.CompletedTask;
		}

		/// <summary>
		/// A name that is not found, or a missing second-output target, reports an error, resumes
		/// input with false and leaves this state current.
		/// </summary>
		public async Task SwitchKfi(IProfileContext profile_context, SwitchKfiAction options)
		{
			_logger.LogInformation($"Switching to KFI '{options.KfiName}'");

			var new_kfi = profile_context.AppContext.AppConfig.Kfis.ItemOrNullByName(options.KfiName);
			if (new_kfi is null)
			{
				profile_context.Job.ViewManager.DetermineTargetError($"Unable to switch KFIs - the target KFI '{options.KfiName}' does not exist.");
				profile_context.ProfileViewManager.KfiResumeInput(false);
				return;
			}

			ConfigurationReferenceValidator.ValidateNameReferencesOnKfi(profile_context.AppContext.AppConfig, new_kfi, _logger);

			// The second-target check applies only while the document is on its first output file
			// and the profile has more than one target. For example, with two targets and
			// KfiOutputFileNumber 1 the check runs; with file number 2, or with a single target,
			// it is skipped.
			if (profile_context.DocumentOutputState.KfiOutputFileNumber == 1 && profile_context.OutputTargetCount > 1)
			{
				var second_kfi_target = KfiProfileCore.DetermineSecondKfiTarget(new_kfi);
				if (!profile_context.AppContext.AppConfig.Kfis.ContainsUid(second_kfi_target.Uid))
				{
					profile_context.Job.ViewManager.DetermineTargetError($"Unable to switch KFIs - could not find target KFI '{second_kfi_target.Name}' for second output.");
					profile_context.ProfileViewManager.KfiResumeInput(false);
					return;
				}
			}

			// Required to ensure the bind paths (used for target folder) are correct.
			profile_context.Job.JobConfiguration.Kfi = new NamedObjectReference<KfiConfiguration>
			{
				Name = new_kfi.Name ?? string.Empty,
				Uid = new_kfi.Meta.Uid ?? string.Empty,
			};

			// The new context is given the current context's GlobalVariables, so global values
			// carry across the switch; the rest of the context is created for the new KFI.
			var new_kfi_context = KfiProfileCore.CreateKfiContext(
				profile_context.AppContext,
				profile_context.Job,
				profile_context.Document.Guid,
				profile_context.DocumentOutputState,
				new_kfi,
				KfiContext.GlobalVariables,
				profile_context.EventNotifier,
				_logger
			);

			// The view receives the new context before processing starts.
			profile_context.ProfileViewManager.KfiChanged(
				new_kfi_context,
				profile_context.AllowChangeOfKfi,
				profile_context.AvailableKfiNames.ToArray()
			);

			// This ProcessState gets the new KFI and context rather than this state's pair, so
			// every later transition carries the switched KFI. No UserAction is set on the new
			// context first.
			var state = new ProcessState(new_kfi, new_kfi_context, _memoryServices, _logger);
			profile_context.SetState(state);
			await state.Process(profile_context);
		}

		public Task Process(IProfileContext profile_context)
		{
			throw new System.NotImplementedException();
		}

		/// <summary>
		/// The profile stays in this state whatever the outcome, and input always resumes with
		/// ready_for_submit false.
		/// </summary>
		public Task EmailDocument(IProfileContext profile_context, EmailDocumentAction options)
		{
			var email_result = KfiProfileCore.EmailDocument(
				profile_context.AppContext,
				profile_context.Job,
				KfiContext,
				profile_context.Document,
				profile_context.DocumentOutputState,
				profile_context.BatchPropertiesForKfi,
				profile_context.OwnerWindow,
				profile_context.CancellationToken,
				profile_context.EventNotifier,
				_logger
			);

			// A user cancellation fails silently; any other failure shows a message box, using an
			// empty text when there is no error message.
			if (!email_result.Success && !email_result.UserCancelled)
			{
				System.Windows.MessageBox.Show(email_result.ErrorMessage ?? string.Empty, "Email Document Failed", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
			}

			profile_context.ProfileViewManager.KfiResumeInput(false);

			return Task.CompletedTask;
		}

		public Task ResetField(IProfileContext profile_context, ResetFieldAction options)
		{
			KfiContext.UserAction = new InvokeFieldUserAction
			{
				PendingFieldValue = options.PendingFieldValue,
				FieldIndex = options.FieldIndex,
				FieldAction = new ResetFieldUserAction()
			};

			return ExecuteKfiAction(profile_context);
		}

		public Task EnsureFieldsInitialised(IProfileContext profile_context, EnsureFieldsInitialisedAction options)
		{
			KfiContext.UserAction = new EnsureFieldsInitialisedUserAction { PendingFieldValue = options.PendingFieldValue };

			return ExecuteKfiAction(profile_context);
		}

		public Task ToggleOmrValue(IProfileContext profile_context, ToggleOmrValueAction options)
		{
			KfiContext.UserAction = new InvokeFieldUserAction
			{
				PendingFieldValue = options.PendingFieldValue,
				FieldIndex = options.FieldIndex,
				FieldAction = new ToggleOmrValueUserAction()
			};

			return ExecuteKfiAction(profile_context);
		}

		/// <summary>
		/// Rebuilds the batch summary first, then builds the document summary from that batch
		/// context and passes it to a freshly created manager. The state does not change and input
		/// is not resumed.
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
