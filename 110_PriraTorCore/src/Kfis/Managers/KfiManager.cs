using System.Text;
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Models.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations.Kfis.Placeholders;
using PriraTor.Core.Kfi.Omr.Markings;
using PriraTor.Core.Kfis.Behaviours;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Kfis.Contexts.Extensions;
using PriraTor.Core.Kfis.Persistence;
using PriraTor.Core.Kfis.Placeholders;
using PriraTor.Core.Kfis.Services;
using PriraTor.Core.Settings;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Integrations.Kfis;
using PriraTor.IO;
using PriraTor.Kfis;
using PriraTor.Kfis.Behaviours;
using PriraTor.Kfis.Contexts;
using PriraTor.Kfis.Data;
using PriraTor.Kfis.Documents.Models;
using PriraTor.Kfis.Managers;
using PriraTor.Kfis.Models;
using PriraTor.Kfis.Relationships;
using PriraTor.Kfis.Session;
using PriraTor.Kfis.ViewManagers;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Abstractions;
using DocumentPage = PriraTor.Core.Documents.DocumentPage;

namespace PriraTor.Core.Kfis.Managers;

/// <summary>
/// Orchestrates the core operations of the Key Field Index (KFI) fields, 
/// enabling data extraction, manipulation, and control flow based on the KFI configuration.
/// </summary>
public class KfiManager
{
    private readonly PriraTor.Core.Common.AppContext _appContext;
    private readonly KfiFieldManager _fieldManager;
    private readonly BatchPropertiesForKfi _batchContext;
    private readonly IKfiUserPrompts _userPrompts;
    private readonly IMemoryServices _memoryServices;
    private readonly Microsoft.Extensions.Logging.ILogger _logger;

    public KfiManager(PriraTor.Core.Common.AppContext app_context, IKfiGlobalsService global_variables, KfiBatchVariables batch_variables, BatchPropertiesForKfi batch_context, IKfiUserPrompts user_prompts, IKfiFieldBrowseService browse_service, IMemoryServices memory_services, Microsoft.Extensions.Logging.ILogger logger)
    {
	    _appContext = app_context;
	    _batchContext = batch_context;
        _userPrompts = user_prompts;
        _memoryServices=memory_services;
        _logger = logger;
        _fieldManager = new KfiFieldManager(app_context, global_variables, batch_variables, batch_context, user_prompts, browse_service, memory_services, logger);
    }

    /// <summary>
    /// Core processing method to execute KFI actions and field operations based on the provided user actions.
    /// </summary>
    /// <param name="kfi_context">The KFI context for the current processing instance.</param>
    /// <param name="placeholder_replacer">The placeholder replacer to resolve placeholders within field values.</param>
    /// <param name="processing_options">Options related to KFI processing.</param>
    /// <param name="cancellation_token"></param>
    /// <returns>The result of the processing operation.</returns>
    public async Task<KfiProcessResult> Execute(KfiContext kfi_context, PlaceholderReplacer placeholder_replacer, ProcessKfiOptions processing_options, CancellationToken cancellation_token)
    {
        try
        {
	        KfiProcessOutcome result = KfiProcessOutcome.Completed;            

			// prevent incomplete/aborted KFI state being restored again on next cycle
			kfi_context.State.IsAborted = false;

            // commit any pending field value
			if (kfi_context.UserAction?.PendingFieldValue != null && kfi_context.State.IsInitialised)
            {
				await CommitPendingFieldValue(kfi_context, kfi_context.UserAction.PendingFieldValue, placeholder_replacer, processing_options.ImportOptions, cancellation_token);
            }

            KfiFlowActions flow_action = DetermineNextAction(kfi_context);
            // These options survive across loop iterations. The ContinueSubmit options set after a
            // failed submit are what the next ProcessFields iteration uses.
            ProcessFieldsOptions? process_fields_options = null;

            // Loop through steps until the pipeline completes (or is aborted or terminates with an exception)
            while (flow_action != KfiFlowActions.NoAction)
            {
                KfiFlowActions next_action = KfiFlowActions.NoAction;
                var user_action = kfi_context.UserAction;
                // The action is taken once and cleared, so a loop iteration that moves on to
                // Submit or ProcessFields does not apply it a second time.
                kfi_context.UserAction = null;

                switch (flow_action)
                {
                    case KfiFlowActions.PerformInitialisation:

                        // initialise the fields
                        kfi_context.State.IsInitialised = InitialiseKfi(kfi_context, placeholder_replacer, processing_options.ImportOptions);

                        // When initialisation fails the loop ends with next_action still NoAction,
                        // and the result is Completed with IsInitialised false. The next call will
                        // retry initialisation.
                        if (kfi_context.State.IsInitialised)
                        {
                            // notify field values have been initialised
                            kfi_context.ViewManager.FieldsInitialised();

                            next_action = KfiFlowActions.ProcessFields;

                            // StartProcessing with import zone exceptions enabled makes processing
                            // jump straight to the first field marked by the zone exceptions file.
                            process_fields_options = new ProcessFieldsOptions { Action = ProcessFieldsAction.StartProcessing, JumpToNextImportZoneExceptionField = processing_options.ImportOptions.ImportZoneExceptions };
                        }
                        break;

                    case KfiFlowActions.ProcessFields:

                        IKfiFieldUserAction? field_user_action = null;

	                    // clear any warnings on the current field when moving away from it
						if (user_action is MoveToFieldUserAction move_to_field)
						{
							IgnoreCurrentFieldWarnings(kfi_context);

							process_fields_options = new ProcessFieldsOptions
                            {
                                Action = ProcessFieldsAction.TransitionBetweenFields,
                                SkipToFieldIndex = move_to_field.MoveToFieldIndex,
                                StopOnSkipToField = move_to_field.StopOnField
                            };
                        }
                        else if (user_action is NextFieldUserAction next_field)
                        {
							IgnoreCurrentFieldWarnings(kfi_context);

                            process_fields_options = new ProcessFieldsOptions { Action = ProcessFieldsAction.TransitionBetweenFields, JumpToNextImportZoneExceptionField = processing_options.ImportOptions.ImportZoneExceptions, OverrideValidation = next_field.OverrideValidation };
                        }
                        else if (user_action is EnsureFieldsInitialisedUserAction)
                        {
                            // ensure any uninitialised fields eg. initial DCE lookup tables are initialised before opening DCES ui dialog in view layer
                            await EnsureFieldsInitialised(kfi_context, placeholder_replacer, processing_options.ImportOptions, cancellation_token);

                            return new KfiProcessResult { Outcome = KfiProcessOutcome.Completed };
                        }
                        else if (user_action is InvokeFieldUserAction invoke_action)
                        {
                            field_user_action = invoke_action.FieldAction;

                            process_fields_options = new ProcessFieldsOptions { Action = ProcessFieldsAction.UserInitiated };
                        }

                        // When there is no user action, options set earlier in this call are kept.
                        // Otherwise defaults are used.
                        process_fields_options ??= new ProcessFieldsOptions();

                        ProcessFieldsResult field_processing_result = await ProcessFields(kfi_context, process_fields_options, field_user_action, placeholder_replacer: placeholder_replacer, processing_options: processing_options, cancellation_token: cancellation_token);

                        switch (field_processing_result.Outcome)
                        {
                            case ProcessFieldsOutcome.Redirect:
                                return new KfiProcessResult { Outcome = KfiProcessOutcome.Redirected, RedirectTrigger = field_processing_result.RedirectTrigger, SendToExceptionsField = field_processing_result.SendToExceptionsField, RedirectToJob = field_processing_result.RedirectToJob };

                            case ProcessFieldsOutcome.Aborted:
                                return new KfiProcessResult { Outcome = KfiProcessOutcome.Cancelled };

                            // AllFieldsProcessed after a ContinueSubmit resumes the interrupted
                            // submit. In every other case it hands control back to the caller.
                            case ProcessFieldsOutcome.AllFieldsProcessed:
                                if (process_fields_options.Action == ProcessFieldsAction.ContinueSubmit)
                                {
                                    _logger.LogInformation("Field processing is completed, resuming submit");

                                    next_action = KfiFlowActions.Submit;
                                }
                                else
                                {
                                    return new KfiProcessResult { Outcome = KfiProcessOutcome.AllFieldsProcessed };
                                }
                                break;

                            // Both branches go to Submit. Completing the last field always
                            // triggers submit, and only the log message differs.
                            case ProcessFieldsOutcome.LastFieldCompleted:

                                if (process_fields_options.Action == ProcessFieldsAction.ContinueSubmit)
                                {
                                    _logger.LogInformation("Field processing is completed, resuming submit");

                                    next_action = KfiFlowActions.Submit;
                                }
                                else
                                {
                                    _logger.LogInformation("Transitioning to submit from field processing");

                                    // automatically submit when last field is complete
                                    next_action = KfiFlowActions.Submit;
                                }
                                break;

                            // Pausing leaves next_action as NoAction, so the call ends with the
                            // Completed outcome.
                            case ProcessFieldsOutcome.Paused:

                                if (process_fields_options.Action == ProcessFieldsAction.ContinueSubmit)
                                {
                                    _logger.LogWarning("Could not complete field processing, aborting submit");
                                }
                                break;
                        }
                        break;
                    // The aborted flag set here is cleared again at the start of the next call.
                    case KfiFlowActions.Abort:

                        kfi_context.State.IsAborted = true;

                        return new KfiProcessResult { Outcome = KfiProcessOutcome.Aborted };
                    
                    case KfiFlowActions.Pause:

                        IgnoreCurrentFieldWarnings(kfi_context);

                        // A Pause may be promoted to a submit. When the submit is refused, the
                        // call simply ends with Completed.
                        if (CanUserSubmit(kfi_context))
                        {
                            next_action = KfiFlowActions.Submit;
                        }
                        break;
         
                    // A Failed or GroupError submit falls through with next_action still NoAction,
                    // so the caller sees Completed, not a failure.
                    case KfiFlowActions.Submit:                        

						var submit_result = ProcessSubmit(kfi_context, placeholder_replacer, processing_options);

						switch (submit_result.Outcome)
                        {
                            // submit succeeded!
                            case SubmitOutcome.Succeeded:

                                kfi_context.State.IsCompleted = true;

                                return new KfiProcessResult { Outcome = KfiProcessOutcome.Succeeded };

                            // failed to submit - some or all fields have not been processed. return through "ProcessFields" to complete field processing
                            case SubmitOutcome.ProcessFieldsNeeded:

                                // Submit from a field before the last one returns here to finish
                                // processing. A later LastFieldCompleted or AllFieldsProcessed
                                // then resumes the submit.
                                next_action = KfiFlowActions.ProcessFields;

                                process_fields_options = new ProcessFieldsOptions { Action = ProcessFieldsAction.ContinueSubmit, SubmittedBeforeLastField = submit_result.SubmittedBeforeLastField };
                                break;

                            case SubmitOutcome.Redirect:

                                // The document is marked complete even on a redirect, so
                                // DetermineNextAction will not resume processing it.
                                kfi_context.State.IsCompleted = true;

                                return new KfiProcessResult { Outcome = KfiProcessOutcome.Redirected, RedirectTrigger = submit_result.RedirectTrigger, SendToExceptionsField = submit_result.SendToExceptionsField, RedirectToJob = submit_result.RedirectToJob };
                        }
                        break;
                }

                flow_action = next_action;
            }

            return new KfiProcessResult { Outcome = result };
        }
        finally
        {
            // ensure user action does not execute on next cycle
            kfi_context.UserAction = null;
        }
    }

    private void IgnoreCurrentFieldWarnings(KfiContext kfi_context)
    {
        // -1 means no field is current, for example when the KFI has no fields.
        if (kfi_context.CurrentFieldIndex > -1)
        {
            _fieldManager.IgnoreWarnings(kfi_context, kfi_context.Fields[kfi_context.CurrentFieldIndex]);
        }
    }

    /// <summary>
    /// Commit and refresh all dependent fields of the current pending field value eg. if its selected value has changed
    /// </summary>
    /// <param name="kfi_context"></param>
    /// <param name="pending_field_value"></param>
    /// <param name="placeholder_replacer"></param>
    /// <param name="import_options"></param>
    /// <param name="cancellation_token"></param>
    private async Task CommitPendingFieldValue(KfiContext kfi_context, PendingFieldValue pending_field_value, PlaceholderReplacer placeholder_replacer, ImportFileOptions import_options, CancellationToken cancellation_token)
    {
	    try
	    {
		    // get field not based on current field, for cases where active field changes before pending field value can be processed
			IKfiFieldContext field = kfi_context.Fields[pending_field_value.FieldIndex];
		    FieldValueManager field_value_manager = kfi_context.CreateValueManagerForField(pending_field_value.FieldIndex, _logger);

		    // The snapshot is taken before the value is applied, so the comparison below can
		    // detect any change.
		    FieldValueSnapshot field_snapshot = ((IProcessingFieldState)field_value_manager.FieldState).CreateValueSnapshot();

			_fieldManager.SelectListItemOrSetText(kfi_context, field, field_value_manager, pending_field_value.FieldValue, pending_field_value.SelectedIndex);

            // refresh dependent fields if the selected value has changed or has been cleared
            if (((IProcessingFieldState)field_value_manager.FieldState).FieldValueOrRowSelectionHasChanged(field_snapshot))
            {
                // if the value has changed and has been cleared then clear the field and flag that the operator cleared it
                if (((IProcessingFieldState)field_value_manager.FieldState).FieldValueHasChanged(field_snapshot) && string.IsNullOrEmpty(field.State.FieldValue))
                {
	                field_value_manager.ClearFieldValue();

	                field.State.OperatorClearedField = true;
                }

                // refresh all fields which reference the value of this field
                // i.e. if changing the selected listitem in this field triggers a change in another field which has validation against this field result.
                await RefreshFieldsThatDependOnField(kfi_context, pending_field_value.FieldIndex, placeholder_replacer, import_options, cancellation_token);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Determine the next operation to perform to continue the processing pipeline
    /// </summary>
    /// <param name="kfi_context">The KFI context for the current processing instance.</param>
    /// <returns>The action to be performed by the Execute Method below</returns>
    private static KfiFlowActions DetermineNextAction(KfiContext kfi_context)
    {
        if(kfi_context.UserAction is not null)
        {
            // Submit, pending and ensure-initialised actions all route through ProcessFields,
            // which picks them apart by their type. Unknown action types stop the flow.
            return kfi_context.UserAction.Type switch
            {
                KfiUserActionTypes.Fields or KfiUserActionTypes.NextField or KfiUserActionTypes.MoveToField or KfiUserActionTypes.InvokeFieldAction or KfiUserActionTypes.Submit or KfiUserActionTypes.Pending or KfiUserActionTypes.EnsureFieldsInitialised => KfiFlowActions.ProcessFields,
                KfiUserActionTypes.Abort => KfiFlowActions.Abort,
                KfiUserActionTypes.Pause => KfiFlowActions.Pause,
				_ => KfiFlowActions.NoAction,
            };
        }

        // fields have not been initialised yet
        if(!kfi_context.State.IsInitialised)
        {
            return KfiFlowActions.PerformInitialisation;
        }

        // initialised but not yet completed
        if(!kfi_context.State.IsCompleted)
        {
            return KfiFlowActions.ProcessFields;
        }

		return KfiFlowActions.NoAction;
    }

	private bool InitialiseKfi(KfiContext kfi_context, PlaceholderReplacer placeholder_replacer, ImportFileOptions import_options)
    {
	    // reset view everytime kfi is initialised i.e. from start of a new indexing session 
	    kfi_context.ViewManager.ResetViewToFirstPageOfActiveDocument();

        // check if prompt for KFI output file is needed
        if (KfiOutputUtil.AnyIndexFileCombinesOutputWithDefaultFileName(kfi_context.KfiConfiguration) == true && kfi_context.KfiConfiguration.PromptForKfiOutputFileName == true)
        {
	        // only prompt once per indexing session
	        if (_batchContext.PromptedIndexBaseName == null)
	        {
		        string prompt_default_filename;

		        if (kfi_context.KfiConfiguration.DefaultKfiIndexToBatchSuffix == true)
		        {
			        // With no batch suffix available, the prompt starts empty.
			        prompt_default_filename = kfi_context.BatchSummary.Id?.IncrementingSuffix?.GetValue() ?? String.Empty;
		        }
		        else
		        {
			        prompt_default_filename = kfi_context.KfiConfiguration.LastKfiOutputFileName;
		        }

		        // The input is cleansed of leading and trailing spaces and filename-invalid
		        // characters before it is accepted. Cancelling fails initialisation, and since the
		        // base name stays null the next attempt prompts again.
		        if (_userPrompts.EnterOutputIndexFileBaseName(prompt_default_filename, CleanseOutputIndexName, out var output_index_basename) == false)
		        {
			        _logger.LogWarning("Prompt for KFI output index filename was cancelled. Aborting KFI initialisation");
			        return false;
		        }
		        string? CleanseOutputIndexName(string? input_value)
		        {
		        	return new InvalidCharacters(_logger).RemoveFromFilename(input_value?.Trim() ?? string.Empty);
		        }

		        _batchContext.PromptedIndexBaseName = output_index_basename;

		        // when prompted index filename has changed - save it to app settings as the last output file name
		        if (String.Equals(_batchContext.PromptedIndexBaseName, kfi_context.KfiConfiguration.LastKfiOutputFileName) == false)
		        {
			        kfi_context.KfiConfiguration.LastKfiOutputFileName = _batchContext.PromptedIndexBaseName;
			        // Settings are saved only when the name differs from the last stored one.
			        SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
		        }
	        }
        }

        // clone and register passthrough "FieldName" handler for value replacement for dependent fields
        // NOTE we use a custom field handler instead of calling directly on the ProcessingState as we need to expand other placeholders as well and be evaluated
        // against other fields based on processing expansions "{FieldName} - the resulting expanded string contains additional expansions !!!
        PlaceholderReplacer field_placeholder_replacer = placeholder_replacer.Clone();

        field_placeholder_replacer.RegisterHandler(new KfiFieldPlaceholderHandler(kfi_context, _logger) { LogWarning = s => _logger.LogDebug("{msg}", s) });

        // refresh visibility and tooltip messages of all fields
        foreach (IKfiFieldContext field in kfi_context.Fields)
        {
            FieldValueManager field_value_manager = kfi_context.CreateValueManagerForField(field.Index, _logger);

            // refresh visibility from initial settings
            FieldAutomation.RefreshVisiblity(kfi_context, field, field_value_manager, placeholder_replacer: field_placeholder_replacer, _logger);
            _fieldManager.RefreshTooltipMessage(field, field_value_manager, placeholder_replacer: field_placeholder_replacer);
        }

        // With no fields, CurrentFieldIndex is left unchanged.
        if (kfi_context.Fields.Any())
        {
            // set initial field if available
            kfi_context.CurrentFieldIndex = 0;
        }

        // NOTE import needs to be called after placeholders have been initialised
        ImportExistingValuesResult import_result = ImportExistingFieldValues(kfi_context, import_options, field_placeholder_replacer);

        return import_result.Succeeded;
    }

    private static FieldProcessingBehaviours CreateFieldProcessingBehaviours(ProcessFieldsOptions process_fields_options, ProcessKfiOptions processing_options, IFieldSupportsBrowsingQuery field_supports_browsing_query)
    {
	    IRequiresInitialUserInputBehaviour requires_initial_user_input;

		// Skip mode never waits for input on empty fields.
		if (processing_options.EmptyFieldHandling == EmptyFieldHandling.Skip)
	    {
		    requires_initial_user_input = new NeverRequiresInitialUserInputBehaviour();
	    }
		else
	    {
		    requires_initial_user_input = new RequiresInitialUserInputBehaviour(process_fields_options.Action, field_supports_browsing_query);
	    }

		ISpellingErrorBehaviour spelling_error;

	    // Spell checker prompts appear only when validation errors go to the operator. Every other
	    // mode runs without them.
	    if (processing_options.FieldValidationErrorHandling.Action != ValidationErrorActions.ContinueToOperatorExceptions)
	    {
		    spelling_error = new NoSpellCheckerPromptsBehaviour();
	    }
	    else
	    {
		    spelling_error = new ShowSpellCheckerPromptWhenMovingToNextFieldOrSubmittingBehaviour(process_fields_options.Action);
	    }

		return new FieldProcessingBehaviours(requires_initial_user_input, spelling_error);
	}

    /// <summary>
    /// Coordinates the analysis and management of KFI fields according to the provided options.
    /// This method performs detailed field analysis, sets up the necessary behaviours, and handles field processing actions within the specified KFI context.
    /// </summary>
    /// <param name="kfi_context">The context in which KFI processing takes place, including selection criteria and configurations.</param>
    /// <param name="process_fields_options">Options specifying how field processing should be conducted.</param>
    /// <param name="field_user_action">An optional user action related to field content, defaulting to null.</param>
    /// <param name="placeholder_replacer"></param>
    /// <param name="processing_options"></param>
    /// <param name="cancellation_token"></param>
    /// <returns>A task that represents the asynchronous operation, which returns the outcome of the field processing.</returns>
    private async Task<ProcessFieldsResult> ProcessFields(KfiContext kfi_context, ProcessFieldsOptions process_fields_options, IKfiFieldUserAction? field_user_action,             PlaceholderReplacer placeholder_replacer, ProcessKfiOptions processing_options, CancellationToken cancellation_token = default)
    {
        // store the field where this process sequence begins
        int process_start_field_index = kfi_context.CurrentFieldIndex;

        // Keeps track of the field where import zone exception begin.
        int import_zone_exception_start_field_index = -1;

		// With StartProcessing and no zone exception jump, processing begins at the current field.
		if (process_fields_options.Action == ProcessFieldsAction.StartProcessing)
        {
	        if (process_fields_options.JumpToNextImportZoneExceptionField)
	        {
		        // quickly jump to first KFI field with import zone exception
		        int first_kfi_field_with_import_zone_exception_index = kfi_context.State.Fields.ToList().FindIndex(f => f.ImportZoneException == true);

		        if (first_kfi_field_with_import_zone_exception_index > -1)
		        {
			        // NOTE resetting process_start_field_index but dont update kfi_context.CurrentFieldIndex from 0 as we want the view to start from top of indexing screen
			        process_start_field_index = first_kfi_field_with_import_zone_exception_index;

			        import_zone_exception_start_field_index = first_kfi_field_with_import_zone_exception_index;

			        _logger.LogInformation("Starting at first field with import zone exception. StartFieldIndex={StartFieldIndex}", process_start_field_index);
		        }
		        else
		        {
			        _logger.LogInformation("There are no fields with import zone exception");

			        // With zone exception jumping on and no marked field, nothing is processed and
			        // the caller sees AllFieldsProcessed.
			        return new ProcessFieldsResult { Outcome = ProcessFieldsOutcome.AllFieldsProcessed };
                }
	        }
        }
		else if (process_fields_options.SkipToFieldIndex > -1 && process_fields_options.SkipToFieldIndex < process_start_field_index)
        {
            kfi_context.CurrentFieldIndex = process_fields_options.SkipToFieldIndex;

			kfi_context.ViewManager.FieldSelected();

			return new ProcessFieldsResult { Outcome = ProcessFieldsOutcome.Paused };
		}

        int current_field_index_to_process = process_start_field_index;
        bool field_processed_and_needs_moving_to_next = false;

        // A KFI with no fields counts as completed, which makes Execute submit straight away.
        if (kfi_context.Fields.Any() == false)
        {
            return new ProcessFieldsResult { Outcome = ProcessFieldsOutcome.LastFieldCompleted };
        }

        // do-while loop through each kfi field downstream until processing pauses or all fields are processed
        do
        {
            // allow processing to be aborted and resumed at a later time
            cancellation_token.ThrowIfCancellationRequested();

            // CRITICAL: ensure OnFieldProcessed is reset on every iteration
            field_processed_and_needs_moving_to_next = false; 

            KfiFieldContext field = KfiFieldManager.CreateFieldContext(kfi_context, current_field_index_to_process);

            FieldValueManager field_value_manager = kfi_context.CreateValueManagerForField(field.Index, _logger);

            FieldValueSnapshot start_snapshot = field.State.CreateValueSnapshot();

            // create field processing options
            FieldSupportsBrowsingQuery field_supports_browsing_query = new(kfi_context, field.FieldConfiguration, placeholder_replacer, _appContext, _logger);

            FieldProcessingBehaviours processing_behaviours = CreateFieldProcessingBehaviours(process_fields_options, processing_options, field_supports_browsing_query);

            // restore input from user
            bool user_action_is_for_field = false;
            if (field_user_action != null)
            {
                // With a skip target set, the user action applies only to that field. Without one,
                // it applies to the first field processed.
                if (process_fields_options.SkipToFieldIndex > -1)
                {
                    if (current_field_index_to_process == process_fields_options.SkipToFieldIndex)
                    {
                        user_action_is_for_field = true;
                    }
                }
                else
                {
                    user_action_is_for_field = true;
                }
            }

            FieldManagerResult field_result = FieldManagerResult.ContinueProcessing;

            // The view is told about a selection only when the current field actually moves.
            if (kfi_context.CurrentFieldIndex != current_field_index_to_process)
            {
                kfi_context.CurrentFieldIndex = current_field_index_to_process;
                kfi_context.ViewManager.FieldSelected();
            }

            // Override validation errors if requested
            if (process_fields_options.OverrideValidation)
            {
                // The override clears this field's validation errors before it runs. It is reset
                // after the first field, below.
                KfiFieldManager.OverrideValidationErrors(field, _logger);
            }

            if (user_action_is_for_field)
            {
                field.UserAction = field_user_action;
				try
				{
					field_result = await _fieldManager.Execute(field, field_value_manager, placeholder_replacer: placeholder_replacer, processing_behaviours, process_fields_options: process_fields_options, processing_options: processing_options, processing_options.ImportOptions, cancellation_token: cancellation_token, memory_services: _memoryServices);
				}
				finally
				{
					field.UserAction = null;
					// Cleared in finally so that the action cannot reach a later field, even when
					// the field execution throws.
					field_user_action = null;
				}
            }
            // Re-process if previously processed OR previously visited (skipped)
            else if (field.State.IsProcessed || field.State.WasSkipped)
            {
                // the field the user is transitioning from is executed again
                if (current_field_index_to_process == process_start_field_index
                    && process_fields_options.Action == ProcessFieldsAction.TransitionBetweenFields)
                {
					field_result = await _fieldManager.Execute(field, field_value_manager, placeholder_replacer,
						processing_behaviours, process_fields_options, processing_options,
						processing_options.ImportOptions, cancellation_token, _memoryServices);
				}
                else
                {
	                // fields which were already visited are re-entered for validation
	                field_result = await _fieldManager.ReEnterProcessing(field, field_value_manager, placeholder_replacer: placeholder_replacer, processing_behaviours, process_fields_options: process_fields_options, processing_options: processing_options, processing_options.ImportOptions, cancellation_token: cancellation_token, memory_services: _memoryServices);
                }
            }
            // not previously processed - start asynchronous field processing
            else
            {
                field_result = await _fieldManager.Execute(field, field_value_manager, placeholder_replacer: placeholder_replacer, processing_behaviours, process_fields_options: process_fields_options, processing_options: processing_options, processing_options.ImportOptions, cancellation_token: cancellation_token, memory_services: _memoryServices);
            }

            // refresh dependent fields if the selected value has changed or has been cleared
            if (field.State.FieldValueOrRowSelectionHasChanged(start_snapshot))
            {
                // refresh all fields which reference the value of this field
                // i.e. if changing the selected listitem in this field triggers a change in another field which has validation against this field result.
				await RefreshFieldsThatDependOnField(kfi_context, current_field_index_to_process, placeholder_replacer, processing_options.ImportOptions, cancellation_token: cancellation_token);
            }

            switch (field_result)
            {
                case FieldManagerResult.UserPaused:

	                // pause (waiting for user input such as a DCE, DCES or KWS)
	                return new ProcessFieldsResult { Outcome = ProcessFieldsOutcome.Paused };

				// Stop processing if the field has been aborted
				case FieldManagerResult.UserAborted:

					// user aborted!
					return new ProcessFieldsResult { Outcome = ProcessFieldsOutcome.Aborted };

                // validation overrides only apply to the field they were requested for
                default:
                    process_fields_options.OverrideValidation = false;
					
					// redirect when a registration point exception was found
					if (kfi_context.State.ZonalPages?.Any(page => page.Value.HasRegoException == true) == true)
                    {
                        if (processing_options.RegistrationPointErrorHandling.Action == RegistrationPointExceptionHandlingActions.OpenJob)
                        {
                            return new ProcessFieldsResult { Outcome = ProcessFieldsOutcome.Redirect, RedirectTrigger = RedirectTriggers.RegistrationPointException, RedirectToJob = processing_options.RegistrationPointErrorHandling.RedirectToJob };
                        }
                    }

                    // check group validation up to this field
                    if (GroupManager.CheckValidHitsForGroups(kfi_context, current_field_index_to_process, placeholder_replacer: placeholder_replacer, processing_options.GroupValidationErrorHandling.Action, _logger) == false)
                    {
	                    switch (processing_options.GroupValidationErrorHandling.Action)
	                    {
		                    case ValidationErrorActions.ContinueToOperatorExceptions:
			                    return new ProcessFieldsResult { Outcome = ProcessFieldsOutcome.Paused };

		                    case ValidationErrorActions.OpenJob:
			                    return new ProcessFieldsResult { Outcome = ProcessFieldsOutcome.Redirect, RedirectTrigger = RedirectTriggers.GroupException, RedirectToJob = processing_options.GroupValidationErrorHandling.RedirectToJob };
                    }
                    }

	                // handle field validation
	                if (field.State.IsProcessed && ((IKfiFieldContext)field).HasValidationError())
	                {
		                // high priority - always send kfi to exceptions queue if field configuration sets this
		                if (field.FieldConfiguration.SendToExceptions)
		                {
			                return new ProcessFieldsResult { Outcome = ProcessFieldsOutcome.Redirect, RedirectTrigger = RedirectTriggers.FieldValidation, SendToExceptionsField = field.FieldConfiguration };
		                }

		                switch (processing_options.FieldValidationErrorHandling.Action)
		                {
			                // stop at the field for the operator
			                case ValidationErrorActions.ContinueToOperatorExceptions:
				                return new ProcessFieldsResult { Outcome = ProcessFieldsOutcome.Paused };

			                // redirect processing if validation fails
			                case ValidationErrorActions.OpenJob:
				                return new ProcessFieldsResult { Outcome = ProcessFieldsOutcome.Redirect, RedirectTrigger = RedirectTriggers.FieldValidation, RedirectToJob = processing_options.FieldValidationErrorHandling.RedirectToJob };
		                }
	                }

	                // pending field values and user initiated actions stop after the current field
                    switch (process_fields_options.Action)
                    {
	                    case ProcessFieldsAction.SubmitPendingFieldValue:
	                    case ProcessFieldsAction.UserInitiated:
		                    return new ProcessFieldsResult { Outcome = ProcessFieldsOutcome.Paused };
                    }

					if (process_fields_options.SkipToFieldIndex > -1 && current_field_index_to_process == process_fields_options.SkipToFieldIndex && process_fields_options.StopOnSkipToField)
					{
						return new ProcessFieldsResult  { Outcome = ProcessFieldsOutcome.Paused };
					}

	                // In zone exception mode, processing stops at each marked field so the
	                // operator can verify it.
	                if (current_field_index_to_process == import_zone_exception_start_field_index)
	                {
		                // stop at the field with the import zone exception
		                return new ProcessFieldsResult { Outcome = ProcessFieldsOutcome.Paused };
	                }

					cancellation_token.ThrowIfCancellationRequested();

					bool no_automation_routines_have_run = false;

					// The flag tells FinishedWithField to treat the field as not having run its
					// automation in these cases: skip mode, fields before the skip target, and
					// transitions, continued submits and verifies.
					if (processing_options.EmptyFieldHandling == EmptyFieldHandling.Skip)
                    {
						no_automation_routines_have_run = true;
                    }
                    else if (current_field_index_to_process < process_fields_options.SkipToFieldIndex)
                    {
						no_automation_routines_have_run = true;
                    }
					else
                    {
						switch (process_fields_options.Action)
						{
							case ProcessFieldsAction.ProcessPendingFieldValue:
							case ProcessFieldsAction.TransitionBetweenFields:
							case ProcessFieldsAction.ContinueSubmit:
							case ProcessFieldsAction.Verify:
								no_automation_routines_have_run = true;
								break;
                        }
                    }

	                if (FieldAutomation.FinishedWithField(kfi_context, field, placeholder_replacer, no_automation_routines_have_run, kfi_context.ViewManager.ShowingHiddenFields, FieldProcessAs.Field, _logger))
	                {
		                if (process_fields_options.JumpToNextImportZoneExceptionField)
		                {
			                // quickly jump to next KFI field with import zone exception
			                int first_kfi_field_with_import_zone_exception_index = kfi_context.State.Fields.ToList().FindIndex(current_field_index_to_process + 1, f => f.ImportZoneException == true);

			                if (first_kfi_field_with_import_zone_exception_index > -1)
			                {
				                current_field_index_to_process = first_kfi_field_with_import_zone_exception_index;

				                import_zone_exception_start_field_index = first_kfi_field_with_import_zone_exception_index;

				                _logger.LogInformation("Skipping to next field with import zone exception. NextFieldIndex={FieldIndex}", current_field_index_to_process);

				                field_processed_and_needs_moving_to_next = true;
				                // continue in a do-while still evaluates the loop condition. The
				                // flag set just above keeps the loop going at the new index.
				                continue;
			                }
			                else
			                {
				                _logger.LogInformation("There are no more fields with import zone exception");

				                return new ProcessFieldsResult { Outcome = ProcessFieldsOutcome.AllFieldsProcessed };
                            }
		                }

		                if (process_fields_options.Action == ProcessFieldsAction.TransitionBetweenFields)
		                {
			                // processing has progressed, so move on from the beginning field
			                if (current_field_index_to_process == process_start_field_index)
			                {
				                // if this field is last, then all of the fields have been processed
				                if (current_field_index_to_process == kfi_context.Fields.Count - 1)
				                {
					                return new ProcessFieldsResult { Outcome = ProcessFieldsOutcome.AllFieldsProcessed };
				                }
				                else
				                {
					                // move on to the next field
					                field_processed_and_needs_moving_to_next = true;

					                // continue moving between fields
					                process_fields_options.Action = ProcessFieldsAction.GoToField;
				                }
			                }
		                }
		                else
		                {
			                bool is_last_field = current_field_index_to_process == kfi_context.Fields.Count - 1;

			                // Once a continued submit reaches the last finished field, the submit
			                // resumes.
			                if (process_fields_options.Action == ProcessFieldsAction.ContinueSubmit && is_last_field)
			                {
				                return new ProcessFieldsResult { Outcome = ProcessFieldsOutcome.LastFieldCompleted };
			                }

							// field automatically submits the document
							if (FieldAutomation.FieldAutoSubmitsDocument(kfi_context, field, process_fields_options, processing_options))
							{
								return new ProcessFieldsResult { Outcome = ProcessFieldsOutcome.LastFieldCompleted };
							}

							// field automatically moves to the next field
							if (FieldAutomation.FieldAutoMovesToNextField(kfi_context, field, process_fields_options, processing_options))
			                {
				                if (current_field_index_to_process == kfi_context.Fields.Count - 1)
				                {
					                return new ProcessFieldsResult { Outcome = ProcessFieldsOutcome.AllFieldsProcessed };
				                }

				                field_processed_and_needs_moving_to_next = true;
			                }
			                // hidden fields are skipped
							else if (FieldAutomation.FieldIsHidden(kfi_context, field, placeholder_replacer, FieldProcessAs.Field, _logger))
			                {
				                if (current_field_index_to_process == kfi_context.Fields.Count - 1)
				                {
					                return new ProcessFieldsResult { Outcome = ProcessFieldsOutcome.AllFieldsProcessed };
				                }

				                field_processed_and_needs_moving_to_next = true;
			                }
		                }
	                }

	                // complete manual fields and move on
	                if (field_processed_and_needs_moving_to_next == false && processing_options.ManualFieldHandling == ManualFieldHandling.Complete)
	                {
		                if (current_field_index_to_process == kfi_context.Fields.Count - 1)
		                {
			                return new ProcessFieldsResult { Outcome = ProcessFieldsOutcome.LastFieldCompleted };
		                }
		                else
		                {
			                field_processed_and_needs_moving_to_next = true;

			                process_fields_options.Action = ProcessFieldsAction.GoToField;
		                }
                    }

                    // move into next field
                    current_field_index_to_process = current_field_index_to_process + 1;

                    // clear reference before we move on to the next field
                    field = null;
                    start_snapshot = null;

                    break;
            }

        }
        while (current_field_index_to_process < kfi_context.Fields.Count && field_processed_and_needs_moving_to_next);

        return new ProcessFieldsResult { Outcome = ProcessFieldsOutcome.Paused };
    }

	private bool CanUserSubmit(KfiContext kfi_context)
    {
	    // A submit is refused only when all four hold: the current field is not the last, some
	    // field is unprocessed, the configuration says to ignore submit until the last field, and
	    // the processing mode is normal.
	    if (kfi_context.CurrentFieldIndex != kfi_context.Fields.Count - 1 && AnyFieldNeedsProcessing(kfi_context) && kfi_context.KfiConfiguration.IgnoreKfiSubmitUntilLastField && kfi_context.KfiConfiguration.KfiProcessingMode == KfiProcessingModes.Normal)
	    {
		    _logger.LogWarning("Ignoring submit - not on last field");

		    return false;
	    }

	    return true;
    }

    private static bool AnyFieldNeedsProcessing(KfiContext kfi_context)
    {
	    return kfi_context.Fields.Any(f => f.State.IsProcessed == false);
    }

    private class SubmitResult
    {
	    public SubmitOutcome Outcome { get; init; } = SubmitOutcome.Succeeded;

	    public bool SubmittedBeforeLastField { get; init; }

	    public int SubmittedFromFieldIndex { get; init; }

	    public RedirectTriggers RedirectTrigger { get; init; }

	    public KfiFieldConfiguration? SendToExceptionsField { get; init; } = null;

	    public NamedObjectReference<JobConfiguration>? RedirectToJob { get; init; } = null;
    }

    private enum SubmitOutcome
    {
	    Succeeded,
	    ProcessFieldsNeeded,
	    GroupError,
	    Failed,
		Redirect,
    }

    private SubmitResult ProcessSubmit(KfiContext kfi_context, PlaceholderReplacer placeholder_replacer, ProcessKfiOptions processing_options)
    {
	    try
	    {
		    _logger.LogTrace("Submitting");

		    // notify the view that submit has started
		    kfi_context.ViewManager.SubmitStarted();

		    KfiConfiguration kfi = kfi_context.KfiConfiguration;

		    // only allow submissions at end of indexing (otherwise continue processing)
		    if (kfi_context.CurrentFieldIndex != kfi_context.Fields.Count - 1)
		    {
			    IKfiFieldContext field = kfi_context.Fields[kfi_context.CurrentFieldIndex];

			    if (AnyFieldNeedsProcessing(kfi_context))
			    {
				    _logger.LogInformation("Submitting from field #{index} '{FieldName}'", field.Index + 1, field.FieldConfiguration.Name);

				    return new SubmitResult { Outcome =  SubmitOutcome.ProcessFieldsNeeded, SubmittedBeforeLastField = true, SubmittedFromFieldIndex = field.Index };
			    }

			    // The field name is read from the configuration at the same index as the runtime
			    // field.
			    _logger.LogInformation("All fields processed - continuing submit from field #{index} {FieldName}", kfi_context.CurrentFieldIndex + 1, kfi.Fields[kfi_context.CurrentFieldIndex].Name);
		    }
	
		    // fields must be validated by now
		    EnsureFieldsAreValidated(kfi_context, placeholder_replacer, processing_options.FieldValidationErrorHandling.Action);
            
            // followup general validation checks
            foreach (IKfiFieldContext field in kfi_context.Fields)
            {
	            // if there are validation errors, then handle the errors based on the field validation error handling
	            if (field.HasValidationError() && !field.State.WasSkipped)
	            {
                    if(field.FieldConfiguration.SendToExceptions == true)
	                {
		                // send to exceptions
		                return new SubmitResult { Outcome = SubmitOutcome.Redirect, RedirectTrigger = RedirectTriggers.FieldValidation, SendToExceptionsField = field.FieldConfiguration } ;
                    }
                    else
                    {
                        switch (processing_options.FieldValidationErrorHandling.Action)
                        {
                            // With automatic processing, the error is tolerated and the next field
                            // is checked. Handling modes not listed also continue.
                            case ValidationErrorActions.AutomaticallyProcess:
                                continue;

                            case ValidationErrorActions.ContinueToOperatorExceptions:
                                return new SubmitResult { Outcome = SubmitOutcome.Failed };

                            case ValidationErrorActions.OpenJob:
                                return new SubmitResult { Outcome = SubmitOutcome.Redirect, RedirectToJob = processing_options.FieldValidationErrorHandling.RedirectToJob };
                        }
                    }
	            }
            }

            // groups must be valid
            if (GroupManager.GroupsAreValid(kfi_context, placeholder_replacer: placeholder_replacer, processing_options.GroupValidationErrorHandling.Action, out var _, _logger) == false)
            {
                switch (processing_options.GroupValidationErrorHandling.Action)
                {
                    case ValidationErrorActions.AutomaticallyProcess:
                        break;

                    case ValidationErrorActions.ContinueToOperatorExceptions:
                        return new SubmitResult { Outcome = SubmitOutcome.Failed };

                    case ValidationErrorActions.OpenJob:
                        return new SubmitResult { Outcome = SubmitOutcome.Redirect, RedirectToJob = processing_options.GroupValidationErrorHandling.RedirectToJob };
                }
            }

            // Special handling redirects only after the earlier checks have passed, and only when
            // any field exception remains.
            if (processing_options.FieldValidationErrorHandling.Action == ValidationErrorActions.SpecialHandling && kfi_context.HasFieldExceptions())
            {
                return new SubmitResult { Outcome = SubmitOutcome.Redirect, RedirectTrigger = RedirectTriggers.FieldValidation, RedirectToJob = processing_options.FieldValidationErrorHandling.RedirectToJob };
            }

            if (processing_options.GroupValidationErrorHandling.Action == ValidationErrorActions.SpecialHandling && kfi_context.HasFieldExceptions())
            {
                return new SubmitResult { Outcome = SubmitOutcome.Redirect, RedirectTrigger = RedirectTriggers.GroupException, RedirectToJob = processing_options.GroupValidationErrorHandling.RedirectToJob };
            }

            // exit KFI and mark as complete
            return new SubmitResult{ Outcome = SubmitOutcome.Succeeded };
        }
        catch (Exception ex)
	    {
		    _logger.LogError("{ex}", ex);

            return new SubmitResult { Outcome = SubmitOutcome.Failed };
        }
    }

    private void EnsureFieldsAreValidated(KfiContext kfi_context, PlaceholderReplacer placeholder_replacer, ValidationErrorActions validation_error_handling)
    {
	    // perform deferred validation checks in case they have not been done yet
	    foreach (IKfiFieldContext field in kfi_context.Fields)
	    {
		    // Fields already validated are not validated again here, and skipped fields are never
		    // validated.
		    if (field.State.ValidationResult == null && !field.State.WasSkipped)
		    {
			    FieldValueManager field_value_manager = kfi_context.CreateValueManagerForField(field.Index, _logger);

			    _fieldManager.ValidateField(kfi_context, field, field_value_manager, placeholder_replacer: placeholder_replacer, validation_error_handling, false, SpellingErrorActions.Pause);                
            }
        }
    }

    public bool EnsureFieldsAndGroupsAreValid(KfiContext kfi_context, ProcessKfiOptions processing_options, PlaceholderReplacer placeholder_replacer)
    {
	    // verify field validation
	    EnsureFieldsAreValidated(kfi_context, placeholder_replacer, processing_options.FieldValidationErrorHandling.Action);

	    if (kfi_context.Fields.Any(field => field.HasValidationError()))
	    {
		    return false;
	    }

	    // verify group validation
	    if (GroupManager.GroupsAreValid(kfi_context, placeholder_replacer: placeholder_replacer, validation_error_handling: ValidationErrorActions.ContinueToOperatorExceptions, out var _, _logger) == false)
	    {
		    return false;
	    }

	    return true;
    }


    /// <summary>
    /// Creates basic document information from the provided image file path and page count.
    /// </summary>
    /// <param name="image_file_path">The file path of the image.</param>
    /// <param name="page_count">The number of pages in the image file.</param>
    /// <returns>An instance of <see cref="DocumentSummary"/> representing the basic document information.</returns>
    public static DocumentSummary CreateBasicDocumentInfo(string image_file_path, int page_count)
    {
	    // Page numbers run from 1 to page_count. A count of 0 gives an empty page collection.
	    var document_pages = new DocumentPageCollection(Enumerable.Range(1, page_count).Select(p => DocumentPage.CreateNew(new FilePageReference(p, image_file_path))));

	    IOutputPageCountQuery output_pages_query = new OutputPageCountWhenDiscardingPages(document_pages, 0);

        DocumentSummary document_info = new(1, document_pages, output_pages_query);

        return document_info;
    }

    /// <summary>
    /// Increments field sequence numbers in the KFI configuration settings after a batch completion.
    /// </summary>
    /// <param name="kfi">The KFI configuration to update.</param>
    public static void IncrementSettingsOnBatchCompletion(KfiConfiguration kfi)
    {
	    foreach (KfiFieldConfiguration definition_field in kfi.Fields)
	    {
		    // Only positive sequence numbers advance, so a value of 0 or less never increments.
		    if (definition_field.FieldSequenceNumber > 0 && definition_field.IncrementSequenceAfterBatch == true)
		    {
			    definition_field.FieldSequenceNumber++;

                definition_field.BatchSequenceUpdated = true;
            }
	    }
    }

    /// <summary>
    /// Increments field sequence numbers in the KFI configuration settings after a document completion.
    /// </summary>
    /// <param name="kfi">The KFI configuration to update.</param>
    public static void IncrementSettingsOnDocumentCompletion(KfiConfiguration kfi)
    {
	    int f = 0;

	    // update the incrementing sequences if required
	    foreach (KfiFieldConfiguration definition_field in kfi.Fields)
	    {
		    if (definition_field.FieldSequenceNumber > 0 && definition_field.IncrementSequenceAfterDoc)
		    {
			    definition_field.FieldSequenceNumber++;
		    }

		    f++;
	    }
    }

    /// <summary>
    /// Copies session values, such as retained field values and reuse settings, to the corresponding KFIs based on the provided configurations and logs the changes.
    /// </summary>
    /// <param name="app_context">The application context containing global settings and configurations.</param>
    /// <param name="sessions">Collection of KFI sessions to retrieve values from.</param>
    /// <param name="kfis">Collection of KFI configurations to update with session values.</param>
    /// <param name="logger">The logger to capture information and warnings during the copy process.</param>
    public static void CopySessionValuesToKfis(PriraTor.Core.Common.AppContext app_context, KfiSessions sessions, PrimaryConfigurationCollection<KfiConfiguration> kfis, Microsoft.Extensions.Logging.ILogger logger)
    {
	    bool kfiConfigurationChanged = false;

        foreach (Guid uid in sessions.Uids)
        {
			IKfiSession session = sessions[uid];

            // restore all KFI field values into the appsettings
            if (session.ClearReuseValuesWhen == JobEvents.Never)
            {
                KfiConfiguration? config = kfis.ItemOrNullByUid(uid.ToString());

                if (config != null)
                {
                    int i = 0;

                    foreach (IKfiFieldSession field in session.Fields)
                    {
                        // Session fields map to configuration fields by position, not by name.
                        // Extra session fields are logged and skipped.
                        KfiFieldConfiguration? field_config = config.Fields.ElementAtOrDefault(i);

                        if (field_config != null)
                        {
                            if (field_config.Retain != field.Retain)
                            {
                                field_config.Retain = field.Retain;
                                kfiConfigurationChanged = true;
                            }

                            if (field_config.RetainedValue != field.RetainedValue)
                            {
                                // A null retained value is stored as an empty string.
                                field_config.RetainedValue = field.RetainedValue ?? string.Empty;
                                kfiConfigurationChanged = true;
                            }
                        }
                        else
                        {
                            logger.LogWarning($"Unable to copy session values to KFI field, index {i} is outside of bounds");
                        }

                        i++;
                    }
                }
                else
                {
                    logger.LogWarning($"Unable to copy session values to KFI, uid '{uid}' does not exist");
                }
            }
        }

        // Settings are written once, and only when at least one value differed.
        if (kfiConfigurationChanged)
        {
            logger.LogInformation("One or more KFIs were updated with session values. Saving changes");

            // save new retain settings to file - only save where there is a difference
            SettingsUtil.SerialiseAndSaveAppSettings(app_context, logger);
        }
    }

	/// <summary>
	/// Imports existing field values from an import file and applies them to the KFI fields.
	/// </summary>
	/// <param name="kfi_context">The KFI context containing field definitions and processing configurations.</param>
	/// <param name="import_options"></param>
	/// <param name="placeholder_replacer">Placeholder Replacer for current KFI</param>
	/// <returns>
	/// A result indicating whether the import process succeeded, with an error message on failure.
	/// </returns>
	private ImportExistingValuesResult ImportExistingFieldValues(KfiContext kfi_context, ImportFileOptions import_options, PlaceholderReplacer placeholder_replacer)
    {
        // skip loading index file when there is no input file specified
        if (import_options.SourceType != SourceType.None)
        {
            // try and load index file
            IndexFileReader import_file = new IndexFileReader(_logger)
            {
	            CsvDelimiter = import_options.TextFileDelimiter
            };

            // A file that fails to load fails initialisation, so the next Execute call will try to
            // initialise again.
            if (import_file.Load(import_options.IndexFilePath, import_options.IndexFileType) == false)
            {
                return new ImportExistingValuesResult
                {
                    Succeeded = false,

                    ErrorMessage = $"Missing import index file '{import_options.IndexFilePath}'"
                };
            }

            if (import_options.SourceType == SourceType.Barcode)
            {
	            // For barcode sources the zone count is set to the number of configured fields.
	            import_file.ZoneCount = kfi_context.KfiConfiguration.Fields.Count;
			}

            // read zone exceptions file
            int[]? zone_exceptions_index_file = null;

            if (import_options.ImportZoneExceptions == true)
            {
	            try
	            {
		            if (File.Exists(import_options.ZoneExceptionsFilePath))
		            {
			            // the first line holds the comma separated field numbers with zone exceptions
			            var zone_exceptions_file_lines = File.ReadLines(import_options.ZoneExceptionsFilePath, Encoding.Default).ToList();

                        // Only the first line is read. Any further lines are ignored.
                        string [] split = zone_exceptions_file_lines.FirstOrDefault()?.Split(',') ?? [];

                        if (split.All(f => int.TryParse(f, out var _) == true))
                        {
                            // convert to int and adjust index to make 0 based
                            zone_exceptions_index_file = split.Select(f => int.Parse(f) - 1).ToArray();
						}
                        else
                        {
                            // An invalid file format does not fail the import. The values are
                            // still imported, just without zone exceptions.
                            kfi_context.EventNotifier.NotifyWarning(new PriraTor.Core.Common.Notifications.NotificationEvent($"Zone exceptions file format is not valid for file '{import_options.ZoneExceptionsFilePath}'", $"{PriraTor.Core.Common.ApplicationInstance.ApplicationInfo.ApplicationInstanceName} - Invalid ZE File"));
                        }
		            }
	            }
	            catch (Exception ex)
	            {
		            _logger.LogError("{ex}", ex);

                    // An exception while reading the zone exceptions file stops the import before
                    // any field value is applied.
                    return new ImportExistingValuesResult { ErrorMessage = $"Parse zone exceptions file failed. Error = {ex.Message}" };
                }
            }

			foreach (IKfiFieldContext field in kfi_context.Fields)
            {
	            KfiFieldContext field_context = KfiFieldManager.CreateFieldContext(kfi_context, field.Index);

	            FieldValueManager field_value_manager = kfi_context.CreateValueManagerForField(field.Index, _logger);

	            // get the position of the field value in the import file
	            string? import_file_key = field_context.FieldConfiguration.PositionInFile(kfi_context.KfiConfiguration, import_options.SourceType);

	            // Fields with no position in the import file keep their current value.
	            if (string.IsNullOrEmpty(import_file_key) == false)
	            {
		            // A key missing from the file imports an empty value, which still goes through
		            // AutomaticFieldValue.
		            string zone_value = import_file.Item(import_file_key) ?? string.Empty;

					// imported date values are formatted using the field's date mask
					if (!string.IsNullOrEmpty(zone_value) && field.FieldConfiguration.IsDate && !string.IsNullOrEmpty(field.FieldConfiguration.DateMask))
					{
						zone_value = FieldProcessing.CleanAndFormatInputTextForDisplay(
							field.FieldConfiguration,
							zone_value,
							placeholder_replacer,
							_logger).FormattedText;
                    }

					field_value_manager.AutomaticFieldValue(zone_value, AutomaticValueSources.Import);
		            
	            }

	            // Mark zone exceptions, using the list from the zone exceptions file
	            if (zone_exceptions_index_file != null && zone_exceptions_index_file.Contains(field.Index))
	            {
		            // mark runtime field value as having ZE exception
		            field_context.State.ImportZoneException = true;

		            // mark fields that have ZE based exception
		            field_value_manager.SetValidationResult(new FieldValidationResult { Errors = [ new FieldError { Code = FieldErrorCodes.ImportZonalException , Level = ErrorLevels.Error, Message = "Verify field" } ] });
                }
            }
        }

        return new ImportExistingValuesResult { Succeeded = true };
    }

	private async Task RefreshFieldsThatDependOnField(KfiContext kfi_context, int field_index, PlaceholderReplacer placeholder_replacer, ImportFileOptions import_options, CancellationToken cancellation_token)
    {
		try
		{
			_logger.LogDebug("Refreshing fields that depend on the value of field #{FieldIndex}", field_index + 1);

			// Starts with the field that changed and grows with every dependent whose value
			// changes during the refresh. Each refresh receives the whole set seen so far, so a
			// field can react to indirect changes as well as the original one.
			HashSet<int> modified_indexes = [ field_index ];
			FieldNode node = kfi_context.DependencyGraph.Fields[field_index];

			// create a tracking array, indexed by field index, to ensure we don't refresh any field more than {n} time to prevent getting stuck in loop
			int[] field_refresh_count = new int[kfi_context.Fields.Count];

			// look at neighboring nodes
			IEnumerable<int> other_fields = node.DependendOnBy.Keys.Except([field_index]);
			// Fields are refreshed in ascending index order, matching the top-to-bottom order of
			// the indexing screen. Fields invalidated later are appended to the end instead of
			// being re-sorted.
			var field_indexes_to_refresh = other_fields.OrderBy(i => i).ToList();

			// continuously refresh fields that reference a field that we have refreshed as dependent values can reference each other eg. DOB <= > Age
			do
			{
				// snapshot current list of indices required to refresh
				int[] indexes_required_to_refresh = field_indexes_to_refresh.ToArray();

				// This iterates a snapshot, so fields appended during this pass are only handled
				// in the next pass of the do-while. The snapshot can hold the same index more than
				// once, and each occurrence is refreshed and counted.
				foreach (int other_field_index in indexes_required_to_refresh)
				{
					// Each field may be refreshed at most three times per call. Mutually dependent
					// fields, such as a date of birth and an age that feed each other, would
					// otherwise keep invalidating one another forever. After the third refresh the
					// field is dropped from the queue, even if its dependencies are still
					// changing.
					if (field_refresh_count[other_field_index] >= 3)
					{
						_logger.LogWarning("Skipping refresh of field #{FieldIndex} after {count} tries to prevent getting stuck in loop", other_field_index + 1, field_refresh_count[other_field_index]);

						// List.Remove drops only the first occurrence of the index. Any duplicate
						// left in the list is met again, and skipped again, on a later pass.
						field_indexes_to_refresh.Remove(other_field_index);

						continue;
					}

					KfiFieldContext other_field = KfiFieldManager.CreateFieldContext(kfi_context, other_field_index);

					FieldValueSnapshot other_field_start_snapshot = other_field.State.CreateValueSnapshot();

					FieldValueManager field_value_manager = kfi_context.CreateValueManagerForField(other_field.Index, _logger);

					// The array passed here is a copy of the set at this moment. Fields modified
					// later in this pass are not visible to this refresh.
					await RefreshFieldWithDependencyChanges(kfi_context, other_field, modified_indexes.ToArray(), field_value_manager, placeholder_replacer: placeholder_replacer, import_options, cancellation_token: cancellation_token);

					// increment refresh counter
					field_refresh_count[other_field_index] += 1;

					// remove refreshed field from next refresh cycle
					field_indexes_to_refresh.Remove(other_field_index);

					// has refreshing this field modified it? if so add its dependent fields to be refreshed
					if (other_field.State.FieldValueOrRowSelectionHasChanged(other_field_start_snapshot))
					{
						// This field's own dependents are appended below. They are processed in a
						// later pass and are still subject to the three-refresh cap.
						modified_indexes.Add(other_field_index);

						// This reads the dependency graph again for the field that just changed.
						// Only fields whose value or row selection actually moved spread the
						// refresh further.
						int[] new_other_field_indexes_to_refresh = kfi_context.DependencyGraph.Fields[other_field_index].DependendOnBy.Keys.Except([other_field_index]).ToArray();

						if (new_other_field_indexes_to_refresh.Any())
						{
							string s = string.Join(",", new_other_field_indexes_to_refresh.Select(i => i + 1));

							_logger.LogDebug("Refresh of field #{FieldIndex} triggered invalidation of field(s) {s}", other_field.Number, s);

							// append dependent field index that has changed to end of list to keep sequential approach
							foreach (int other_other_field_index_to_refresh in new_other_field_indexes_to_refresh)
							{
								field_indexes_to_refresh.Add(other_other_field_index_to_refresh);
							}
						}
					}

					// release reference
					other_field = null;
					other_field_start_snapshot = null;
				}
			}
			while (field_indexes_to_refresh.Any());
		}
		catch (Exception ex)
		{
			_logger.LogError("{ex}", ex);
		}

	}

	private async Task RefreshFieldWithDependencyChanges(KfiContext kfi_context, KfiFieldContext field_context, IReadOnlyList<int> modified_field_indexes, FieldValueManager field_value_manager, PlaceholderReplacer placeholder_replacer, ImportFileOptions import_options, CancellationToken cancellation_token)
    {
		string s = string.Join(",", modified_field_indexes.Select(i => i + 1));

		_logger.LogDebug("Invalidating field #{Number} due to detecting value changes to referenced fields {s}", field_context.Number, s);

		try
		{
			FieldNode field_node = kfi_context.DependencyGraph.Fields[field_context.Index];

			HashSet<int> force_reprocess_field_indexes = [];
			HashSet<int> force_validation_field_indexes = [];

			bool changed = false;
			bool validation_changed = false;

			foreach (int modified_field_index in modified_field_indexes)
			{
				// A modified field this field does not reference is ignored. Only the reference
				// kinds recorded in the graph decide what is invalidated.
				if (field_node.DependsOn.TryGetValue(modified_field_index, out FieldReferenceSources field_references) == true)
				{
					// check if we need to refresh the tooltip as referenced field values may have changed
					if ((field_references & FieldReferenceSources.FieldReferencedByTooltipMessage) != 0)
					{
						// set flag to refresh tooltip message - needed for fieldname placeholder
						field_context.State.TooltipMessageInvalidated = true;
					}

					// check if we need to re-run validation as referenced field values may have changed
					if ((field_references & FieldReferenceSources.FieldReferencedByValidationExpression) != 0)
					{
						// rerun validation if the field has already been validated
						if(field_context.State.ValidationResult != null)
						{
							force_validation_field_indexes.Add(modified_field_index);
							validation_changed = true;
						}
					}

					// check if we need to update visibility as referenced field values may have changed
					if ((field_references & FieldReferenceSources.FieldReferencedByVisibilityExpression) != 0)
					{
						// set flag to update visible
						field_context.State.VisibleInvalidated = true;
					}

					// force field (re)processing if its value is referenced by casting or after fetch expressions
					if ((field_references & FieldReferenceSources.FieldReferencedByCasting) != 0 || (field_references & FieldReferenceSources.FieldReferencedByAfterFetchExpression) != 0)
					{
						force_reprocess_field_indexes.Add(modified_field_index);
						changed = true;
					}

					// check if we need to refresh an ODBC lookup as referenced field values may have changed
					if ((field_references & FieldReferenceSources.FieldReferencedByOdbcCriteria) != 0 && field_context.FieldConfiguration.ReEvaluateOdbcLookupWhenDepedencyFieldValuesChange)
					{                        
						force_reprocess_field_indexes.Add(modified_field_index);
						changed = true;
					}

					// check if we need to refresh an auto-browse integration as referenced field values have changed
					if ((field_references & FieldReferenceSources.FieldReferencedByAutoBrowseCriteria) != 0 && field_context.FieldConfiguration.AutoBrowseIntegration == AutoBrowseIntegrationWhen.DependencyFieldValuesChange)
					{
						force_reprocess_field_indexes.Add(modified_field_index);
						changed = true;
					}
				}
			}

			if (changed || validation_changed)
			{
				// Fields the operator has not reached yet, meaning neither processed nor skipped,
				// are left alone. Their normal processing will pick up the new values.
				if (field_context.State.IsProcessed || field_context.State.WasSkipped)
				{
					bool resetting_due_to_abort = false;

					// if one of the fields has changed, its dependent field require re-processing
					if (changed)
					{
						string s2 = string.Join(",", force_reprocess_field_indexes.Select(i => i + 1));

						// Both branches reset the field. The difference is that when a changed
						// dependency is incomplete or invalid, the field is left reset and is not
						// executed again.
						if (CanReprocessFieldWithDependencyChanges(kfi_context, force_reprocess_field_indexes) == true)
						{
							_logger.LogInformation("Reprocessing field #{Number} due to detecting value changes to referenced fields {s2}", field_context.Number, s2);

							field_value_manager.Reset();
						}
						else
						{
							_logger.LogInformation("Resetting field #{Number} due to detecting incomplete value changes to referenced fields {s2}", field_context.Number, s2);

							field_value_manager.Reset();

							resetting_due_to_abort = true;
						}
					}
					else
					{
						string s2 = string.Join(",", force_validation_field_indexes.Select(i => i + 1));

						  _logger.LogInformation("Re-entering processing on field #{Number} for validation due to detecting changes to referenced fields {s2}", field_context.Number, s2);
						  
						// Clearing the validation result makes the field validate again when it is
						// re-executed below.
						field_value_manager.SetValidationResult(null);
					}

					// Re-execution is skipped after a reset caused by incomplete dependencies, and
					// also when cancellation has been requested.
					if (resetting_due_to_abort == false && !cancellation_token.IsCancellationRequested)
					{
						// Only the import options are carried over. Every other handling option
						// takes the defaults of a new ProcessKfiOptions for this re-execution.
						ProcessKfiOptions processing_options = new ProcessKfiOptions { ImportOptions = import_options };
						// TransitionBetweenFields is passed here so that the behaviours chosen
						// below follow that action.
						ProcessFieldsOptions process_fields_options = new ProcessFieldsOptions { Action = ProcessFieldsAction.TransitionBetweenFields };

						// create field processing options and behaviours
						FieldSupportsBrowsingQuery field_supports_browsing_query = new(kfi_context, field_context.FieldConfiguration, placeholder_replacer, _appContext, _logger);
						FieldProcessingBehaviours field_processing_behaviours = CreateFieldProcessingBehaviours(process_fields_options, processing_options: processing_options!, field_supports_browsing_query);

						// reprocess the field
						await _fieldManager.Execute(field_context, field_value_manager, placeholder_replacer: placeholder_replacer, field_processing_behaviours, process_fields_options: process_fields_options, processing_options: processing_options, import_options: import_options, cancellation_token: cancellation_token, memory_services: _memoryServices);
					}
                    else
                    {
                        _logger.LogWarning("Reprocessing skipped due to cancellation request");
                    }
				}
			}

			// Tooltip and visibility are refreshed even when no reprocess happened, because those
			// flags are set independently of the changed and validation_changed flags.
			if (field_context.State.TooltipMessageInvalidated || field_context.State.VisibleInvalidated)
			{
				// clone and register passthrough "FieldName" handler for value replacement for dependent fields
				// NOTE we use a custom field handler instead of calling directly on the ProcessingState as we need to expand other placeholders as well and be evaluated
				// against other fields based on processing expansions "{FieldName} - the resulting expanded string contains additional expansions !!!
				PlaceholderReplacer field_placeholder_replacer = placeholder_replacer.Clone();

				field_placeholder_replacer.RegisterHandler(new KfiFieldPlaceholderHandler(kfi_context, _logger) { LogWarning = s => _logger.LogDebug("{msg}", s) });

				if (field_context.State.TooltipMessageInvalidated)
				{
					_fieldManager.RefreshTooltipMessage(field_context, field_value_manager, placeholder_replacer: field_placeholder_replacer);
				}

				// visibility is updated after the tooltip message has been refreshed
				if (field_context.State.VisibleInvalidated)
				{
					FieldAutomation.UpdateVisibility(kfi_context, field_context, field_value_manager, placeholder_replacer: field_placeholder_replacer, _logger);
				}
			}
		}
		catch (Exception ex)
		{
			_logger.LogError("{ex}", ex);
		}
    }

	private static bool CanReprocessFieldWithDependencyChanges(KfiContext kfi_context, IEnumerable<int> dependency_fields_that_changed)
	{
		// ensure we can re-process based on dependency tables
		foreach (int index in dependency_fields_that_changed)
		{
			IKfiFieldContext dependent_field = kfi_context.Fields[index];

			// Skipped dependencies do not block automatic reprocessing.
			if (dependent_field.State.WasSkipped)
			{
				continue;
			}

			// all dependency fields that have changed need to have been processed and validated for automatic re-processing to work
			if (!dependent_field.State.IsProcessed || dependent_field.NeedsValidation() || dependent_field.HasValidationError())
			{
				return false;
			}
		}

		return true;
	}

	private async Task EnsureFieldsInitialised(KfiContext kfi_context, PlaceholderReplacer placeholder_replacer, ImportFileOptions import_options, CancellationToken cancellation_token)
	{
		// ensures lookup tables and other initial state are ready eg. before the DCES list can be opened

		var process_kfi_options = new ProcessKfiOptions { AutoGridProcessingErrorHandling = AutoGridProcessingErrorHandling.Paused, EmptyFieldHandling = EmptyFieldHandling.Skip, FieldValidationErrorHandling = { Action = ValidationErrorActions.ContinueToOperatorExceptions }, GroupValidationErrorHandling = { Action = ValidationErrorActions.ContinueToOperatorExceptions }, ManualFieldHandling = ManualFieldHandling.NotComplete, RegistrationPointErrorHandling = { Action = RegistrationPointExceptionHandlingActions.ContinueToOperatorExceptions }, ImportOptions = import_options };

		var process_fields_options = new ProcessFieldsOptions { Action = ProcessFieldsAction.StartProcessing };

		// ensure any uninitialised fields eg. initial DCE lookup tables are initialised before opening DCES form
		foreach (IKfiFieldContext field in kfi_context.Fields.Where(f => f.State.IsInitialised == false).ToArray())
		{
			// allow processing to be aborted and resumed at a later time
			cancellation_token.ThrowIfCancellationRequested();

			KfiFieldContext field_context = KfiFieldManager.CreateFieldContext(kfi_context, field.Index);

			FieldValueManager field_value_manager = kfi_context.CreateValueManagerForField(field.Index, _logger);

			// Fields up to and including the current one run full processing, but with empty
			// fields skipped and nothing completed automatically. Later fields only run
			// initialisation, so no user-facing activity happens past the current field.
			if (field.Index <= kfi_context.CurrentFieldIndex)
			{
				FieldSupportsBrowsingQuery field_supports_browsing_query = new(kfi_context, field_context.FieldConfiguration, placeholder_replacer, _appContext, _logger);
				FieldProcessingBehaviours field_processing_behaviours = CreateFieldProcessingBehaviours(process_fields_options, process_kfi_options, field_supports_browsing_query);

				// process fields up to and including the current field
				await _fieldManager.Execute(field_context, field_value_manager, placeholder_replacer: placeholder_replacer, field_processing_behaviours, process_fields_options: process_fields_options, processing_options: process_kfi_options, process_kfi_options.ImportOptions, cancellation_token: cancellation_token, memory_services: _memoryServices);
			}
			else
			{
				// initialise the remaining fields but dont apply user activities
				await _fieldManager.ExecuteFieldInitialisation(field_context, field_value_manager, placeholder_replacer: placeholder_replacer, cancellation_token: cancellation_token, field_context.KfiContext!);
			}
		}
    }

    /// <summary>
    /// Handles changes to the document, such as the removal or modification of pages, and updates the KFI context accordingly.
    /// </summary>
    /// <param name="kfi_context">The KFI context containing current document information.</param>
    /// <param name="new_document_summary">The new document information after changes.</param>
    public void HandleDocumentChanges(KfiContext kfi_context, DocumentSummary new_document_summary)
    {
	    // recreate zonal pages structure, ignoring modified or removed pages
	    var new_zonal_pages = new Dictionary<int, ZonalPageInfo>(kfi_context.State.ZonalPages!);

	    // Only pages that existed before are compared. Pages added at the end have no zonal entry
	    // to clear.
	    int page_count_to_update = Math.Max(kfi_context.DocumentSummary!.Pages.Count, new_document_summary.Pages.Count);

	    List<int> deleted_or_changed_page_indices = [];

	    // compare old pages with new pages
	    for (int index = 0; index < page_count_to_update; index++)
	    {
		    int page_number = index + 1;

		    IDocumentPage? old_page = kfi_context.DocumentSummary.Pages.ElementAtOrDefault(index);
		    IDocumentPage? new_page = new_document_summary.Pages.ElementAtOrDefault(index);

		    if (old_page != null)
		    {
			    if (new_page == null)
			    {
				    _logger.LogDebug("KFI document page #{PageNumber} was removed. Clearing associated rego point info and OCR cache", page_number);

				    new_zonal_pages.Remove(index);

				    deleted_or_changed_page_indices.Add(index);
			    }
			    else if (old_page.Guid != new_page.Guid)
			    {
				    _logger.LogDebug("KFI document page #{PageNumber} was replaced. Clearing associated rego point info and OCR cache", page_number);

				    new_zonal_pages.Remove(index);
					
					deleted_or_changed_page_indices.Add(index);
			    }
			    else if (FilePageReferenceComparer.ValuesAreEqual(old_page.PageReference, new_page.PageReference) == false)
			    {
				    _logger.LogDebug("KFI document page #{PageNumber} was modified. Clearing associated rego point info and OCR cache", page_number);

				    new_zonal_pages.Remove(index);
				
				    deleted_or_changed_page_indices.Add(index);
			    }
		    }
	    }

	    // reset fields which reference pages that have been deleted or changed
	    foreach (IKfiFieldContext field in kfi_context.Fields)
	    {
		    if (field.State.ZonePageNumber > 0)
		    {
			    // ZonePageNumber is 1-based, so 3 refers to index 2. A value of 0 or less means
			    // the field is not tied to a page and is never reset here.
			    int zone_page_index = field.State.ZonePageNumber - 1;

			    if (deleted_or_changed_page_indices.Contains(zone_page_index))
			    {
				    _logger.LogDebug("Resetting KFI field #{FieldNumber} due to referencing a page that was modified or removed. ZonePageNumber={PageNumber}", field.Index+1,field.State.ZonePageNumber);

				    FieldValueManager field_value_manager = kfi_context.CreateValueManagerForField(field.Index, _logger);

				    field_value_manager.Reset();
			    }
		    }
	    }

		// The new summary is assigned only after the comparison, because the loop reads the old
		// pages from kfi_context.DocumentSummary.
		kfi_context.State.ZonalPages = new_zonal_pages;

        kfi_context.DocumentSummary = new_document_summary;
    }
}
