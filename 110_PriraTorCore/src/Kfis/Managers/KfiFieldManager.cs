/*
 * Drives one data-entry field through a fixed sequence of steps: ExecuteCore keeps asking
 * DetermineNextAction for the next step (initialise, find page, process, apply filters, validate,
 * commit) and runs it until the answer is None. Progress is carried only by the flags on the
 * field's State, so a later call resumes where an earlier one stopped. Pending user actions on the
 * field context (reset, browse, ad-hoc zone, OMR toggle) are routed into the same loop and cleared
 * once handled, after which the processing filters run again. The loop returns early when initial
 * user input is needed or a grid document needs a manual redirect. Otherwise it returns Completed,
 * including when a step fails and leaves no next action. The back-end steps collect values from
 * ODBC lookups, retained or previous values, recognition, and global or batch variables, and write
 * them through a FieldValueManager; validation runs a validator chain and may prompt for spelling.
 */
using PriraTor.Core.Images;
using static PriraTor.Core.Common.ApplicationInstance;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Data;
using PriraTor.Core.DataFunctions.Models;
using PriraTor.Core.Imaging;
using PriraTor.Core.Imaging.Filters;
using PriraTor.Core.Imaging.Skew;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Kfis.Contexts.Extensions;
using PriraTor.Core.Kfis.InputTextFiltering;
using PriraTor.Core.Kfis.InputTextFormatting;
using PriraTor.Core.Kfis.InputTextValidation;
using PriraTor.Core.Kfis.Odbc;
using PriraTor.Core.Kfis.Persistence;
using PriraTor.Core.Kfis.Services;
using PriraTor.Core.Kfis.Text;
using PriraTor.Core.Imaging.Separator;
using PriraTor.Core.LineItems;
using PriraTor.Core.LineItems.Models;
using PriraTor.Core.Recognition;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Core.Uploadable.Configuration;
using PriraTor.DateAndTime;
using PriraTor.Documents.Abstractions;
using PriraTor.Drawing.Extensions;
using PriraTor.Grpc.Client;
using PriraTor.Images;
using PriraTor.Integrations.Datasheets;
using PriraTor.Integrations.Folders;
using PriraTor.Kfis;
using PriraTor.Kfis.Behaviours;
using PriraTor.Kfis.Data;
using PriraTor.Kfis.Documents.Models;
using PriraTor.Kfis.Exceptions;
using PriraTor.Kfis.Contexts;
using PriraTor.Kfis.Managers;
using PriraTor.Kfis.Models;
using PriraTor.Kfis.Services;
using PriraTor.Kfis.Session;
using PriraTor.Kfis.ViewManagers;
using PriraTor.Ocr;
using PriraTor.Ocr.Engines;
using PriraTor.Pdf.Toolkits;
using PriraTor.Placeholders;
using PriraTor.Primitives.Extensions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Kfis.Managers;

/// <summary>
/// The manager keeps only the services passed to its constructor. All per-field progress lives on
/// the KfiFieldContext given to each call, so the manager holds no per-field state between calls.
/// </summary>
public class KfiFieldManager
{
    /// <summary>
    /// Outcome of ProcessField. Only Success marks the field processed and lets the loop move on.
    /// ManualRedirectGridDocument ends ExecuteCore with that result. Cancelled and Failed leave no
    /// next action, so the loop stops.
    /// </summary>
    private enum ProcessFieldResult
    {
        Success,
        Cancelled,
        ManualRedirectGridDocument,
        Failed
    }

    private readonly PriraTor.Core.Common.AppContext _appContext;
    /// <summary>
    /// Global variables are read asynchronously by number when a field's ReadVariableType is
    /// Global.
    /// </summary>
    private readonly IKfiGlobalsService _globalVariables;
    /// <summary>
    /// Batch-scoped variables, read by the same variable number when ReadVariableType is Batch.
    /// </summary>
    private readonly KfiBatchVariables _batchVariables;
    /// <summary>
    /// Passed only to ExtractValueFromPreviousField.
    /// </summary>
    private readonly BatchPropertiesForKfi _batchContext;
    private readonly IKfiUserPrompts _userPrompts;
    /// <summary>
    /// Used both for explicit browse user actions and for automatic browsing inside ProcessField.
    /// </summary>
    private readonly IKfiFieldBrowseService _browseService;
    /// <summary>
    /// Given to recognition and grid calls. RecogniseAdhocZone logs diagnostics through the
    /// separate instance passed to it instead.
    /// </summary>
    private readonly IMemoryServices _memoryServices;
    private readonly ILogger _logger;

    public KfiFieldManager(
        PriraTor.Core.Common.AppContext app_context,
        IKfiGlobalsService global_variables,
        PriraTor.Kfis.KfiBatchVariables batch_variables,
        BatchPropertiesForKfi batch_context,
        IKfiUserPrompts user_prompts,
        IKfiFieldBrowseService browse_service,
        IMemoryServices memory_services,
        ILogger logger)
    {
        _appContext = app_context;
        _globalVariables = global_variables;
        _batchVariables = batch_variables;
        _batchContext = batch_context;
        _userPrompts = user_prompts;
        _browseService = browse_service;
        _memoryServices = memory_services;
        _logger = logger;
    }

    /// <summary>
    /// Starts or resumes a field. The first step comes from the field's state, with one exception:
    /// an initialised field whose computed step is None or CommitField is sent back to
    /// ValidateField when its stored result has an UnknownWord error. That way spelling is checked
    /// again rather than the field being committed with the error.
    /// </summary>
    public Task<FieldManagerResult> Execute(
        KfiFieldContext field_context,
        FieldValueManager field_value_manager,
        PlaceholderReplacer placeholder_replacer,
        FieldProcessingBehaviours processing_behaviours,
        ProcessFieldsOptions process_fields_options,
        ProcessKfiOptions processing_options,
        ImportFileOptions import_options,
        CancellationToken cancellation_token,
        IMemoryServices memory_services)
    {
        KfiFieldFlowActions action = DetermineNextAction(field_context);

        var state = field_context.State;

        // Example: an initialised field that would otherwise finish or commit, but carries an
        // UnknownWord error, starts at ValidateField. Any other error code keeps the computed
        // action.
        if (state is { IsInitialised: true }
            && (action == KfiFieldFlowActions.None || action == KfiFieldFlowActions.CommitField))
        {
            if (field_context.HasValidationError() == true
                && state.ValidationResult.Errors.Any(e => e.Code == FieldErrorCodes.UnknownWord) == true)
            {
                action = KfiFieldFlowActions.ValidateField;
            }
        }

        _logger.LogInformation($"{(field_context.State?.IsInitialised == true ? "Resuming processing" : "Processing")} Field {field_context.Number} '{field_context.FieldConfiguration?.Name}'");
        // memory_services is passed through only for the ad-hoc zone recognition step.
        return ExecuteCore(action, field_context, field_value_manager, placeholder_replacer, processing_behaviours, process_fields_options, processing_options, import_options, cancellation_token, memory_services);
    }

    /// <summary>
    /// Forces the ProcessField step whatever the processed flag says, then continues through
    /// DetermineNextAction as usual. An uninitialised field throws FieldNotInitialised; it is not
    /// initialised here.
    /// </summary>
    public Task<FieldManagerResult> ReEnterProcessing(
        KfiFieldContext field_context,
        FieldValueManager field_value_manager,
        PlaceholderReplacer placeholder_replacer,
        FieldProcessingBehaviours processing_behaviours,
        ProcessFieldsOptions process_fields_options,
        ProcessKfiOptions processing_options,
        ImportFileOptions import_options,
        CancellationToken cancellation_token,
        IMemoryServices memory_services)
    {
        if (field_context.State.IsInitialised == false)
        {
            throw new FieldNotInitialised();
        }

        return ExecuteCore(KfiFieldFlowActions.ProcessField, field_context, field_value_manager, placeholder_replacer, processing_behaviours, process_fields_options, processing_options, import_options, cancellation_token, memory_services);
    }

    /// <summary>
    /// Runs steps until one yields None. Each case sets next_action only when its step succeeds, so
    /// a step that returns false, or a result other than Success, ends the loop and the method
    /// still returns Completed. Most steps ask DetermineNextAction again, which rereads the flags
    /// just set. The user-action steps clear UserAction so the same action is not routed twice.
    /// </summary>
    internal async Task<FieldManagerResult> ExecuteCore(
        KfiFieldFlowActions action,
        KfiFieldContext field_context,
        FieldValueManager field_value_manager,
        PlaceholderReplacer placeholder_replacer,
        FieldProcessingBehaviours processing_behaviours,
        ProcessFieldsOptions process_fields_options,
        ProcessKfiOptions processing_options,
        ImportFileOptions import_options,
        CancellationToken cancellation_token,
        IMemoryServices memory_services)
    {
        var kfi_context = field_context.KfiContext;

        while (action != KfiFieldFlowActions.None)
        {
            KfiFieldFlowActions next_action = KfiFieldFlowActions.None;

            switch (action)
            {
                case KfiFieldFlowActions.InitialiseField:
                    {
                        // Initialisation chooses the next step itself and returns None when it
                        // fails.
                        next_action = await ExecuteFieldInitialisation(field_context, field_value_manager, placeholder_replacer, cancellation_token, kfi_context);
                        break;
                    }

                case KfiFieldFlowActions.DeterminePage:
                    {
                        // The assignment inside the condition stores the page result on State and
                        // tests it in one go. A failed DeterminePage leaves PageDetermined false
                        // and stops the loop.
                        if (field_context.State.PageDetermined = DeterminePage(kfi_context, field_context, field_value_manager))
                        {
                            // DeterminePage may mark the field skipped when its page is missing.
                            // DetermineNextAction then returns None unless a user action is
                            // pending, so no page is selected for it.
                            if (field_context.State.WasSkipped)
                            {
                                next_action = DetermineNextAction(field_context);
                            }
                            else
                            {
                                next_action = KfiFieldFlowActions.SelectActivePage;
                            }
                        }

                        break;
                    }

                case KfiFieldFlowActions.SelectActivePage:
                    {
                        // Moves the viewer to the zone page, then continues through
                        // DetermineNextAction, which normally returns ProcessField.
                        SelectActivePage(kfi_context, field_context);
                        next_action = DetermineNextAction(field_context);
                        break;
                    }

                case KfiFieldFlowActions.ProcessField:
                    {
                        var result = await ProcessField(kfi_context, field_context, field_value_manager, placeholder_replacer, process_fields_options, processing_options, cancellation_token);
                        // Only Success marks the field processed. Visibility is refreshed whatever
                        // the result was.
                        field_context.State.IsProcessed = result == ProcessFieldResult.Success;
                        FieldAutomation.UpdateVisibility(kfi_context, field_context, field_value_manager, placeholder_replacer, _logger);
                        // Cancelled and Failed fall out of this switch with next_action None,
                        // which ends the loop.
                        switch (result)
                        {
                            case ProcessFieldResult.Success:
                                next_action = DetermineNextAction(field_context);
                                break;
                            case ProcessFieldResult.ManualRedirectGridDocument:
                                return FieldManagerResult.ManualRedirectGridDocument;
                        }

                        break;
                    }

                case KfiFieldFlowActions.ApplyFieldProcessingFilters:
                    {
                        // The anonymous delegate adapts placeholder_replacer to the delegate type
                        // the filter step expects. ApplyProcessingFilters either returns true or
                        // throws, so this branch runs whenever the filters finish.
                        if (field_context.State.ProcessingFiltersApplied = ApplyProcessingFilters(field_context, field_value_manager, delegate (string v)
                            {
                                return placeholder_replacer.Replace(v);
                            }))
                        {
                            // An empty filtered value on a field that may be ignored at
                            // validation, and that ignores itself, takes the configured blank
                            // value and is marked skipped. The next DetermineNextAction then
                            // returns None.
                            if (string.IsNullOrEmpty(field_context.State.FieldValue) == true
                                && FieldAutomation.CanIgnoreField(kfi_context, field_context, placeholder_replacer, FieldProcessAs.AtValidation, _logger)
                                && FieldAutomation.FieldIgnoresItself(kfi_context, field_context, placeholder_replacer, _logger))
                            {
                                field_value_manager.AutomaticFieldValue(field_context.FieldConfiguration.BlankValue, AutomaticValueSources.NotSet);
                                field_context.State.WasSkipped = true;
                            }

                            FieldAutomation.UpdateVisibility(kfi_context, field_context, field_value_manager, placeholder_replacer, _logger);

                            // Returning here leaves the loop with every flag already set, so a
                            // later Execute continues from the step those flags select.
                            if (processing_behaviours.RequiresInitialUserInput(field_context))
                            {
                                return FieldManagerResult.UserInputRequired;
                            }

                            next_action = DetermineNextAction(field_context);
                        }

                        break;
                    }

                case KfiFieldFlowActions.ValidateField:
                    {
                        // The spelling action depends on the document summary. A failed validation
                        // leaves next_action None, which stops the loop at this field.
                        var spelling_action = processing_behaviours.SpellingErrorAction(field_context, kfi_context.DocumentSummary);
                        if (ValidateField(kfi_context, field_context, field_value_manager, placeholder_replacer, processing_options.FieldValidationErrorHandling.Action, process_fields_options.OverrideValidation, spelling_action))
                        {
                            next_action = DetermineNextAction(field_context);
                        }
                        break;
                    }

                case KfiFieldFlowActions.CommitField:
                    {
                        // CommitField returns true on every path, so IsCommitted is always set
                        // here.
                        field_context.State.IsCommitted = CommitField(field_context);

                        if (field_context.State.IsCommitted == true)
                        {
                            next_action = DetermineNextAction(field_context);
                        }

                        break;
                    }

                case KfiFieldFlowActions.ResetField:
                    {
                        // The value manager is reset, then the loop starts again from
                        // initialisation. UserAction is cleared so DetermineNextAction does not
                        // return ResetField again.
                        field_value_manager.Reset();
                        next_action = KfiFieldFlowActions.InitialiseField;
                        field_context.UserAction = null;
                        break;
                    }

                case KfiFieldFlowActions.BrowseForValue:
                    {
                        // The browsed value is passed through the filters again. Clearing
                        // UserAction lets the following DetermineNextAction fall through to the
                        // normal chain.
                        await _browseService.BrowseForValue(_appContext, field_context.KfiContext, field_context, field_value_manager, placeholder_replacer, cancellation_token);
                        next_action = KfiFieldFlowActions.ApplyFieldProcessingFilters;
                        field_context.UserAction = null;
                        break;
                    }

                case KfiFieldFlowActions.RecogniseAdhocZone:
                    {
                        // The cast relies on DetermineNextAction choosing this step only for an
                        // AdhocZoneRecognitionUserAction.
                        var recognition_params = (AdhocZoneRecognitionUserAction)field_context.UserAction;
                        await RecogniseAdhocZone(field_context.KfiContext, field_context, field_value_manager, placeholder_replacer, recognition_params, cancellation_token, memory_services);
                        next_action = KfiFieldFlowActions.ApplyFieldProcessingFilters;
                        field_context.UserAction = null;
                        break;
                    }

                case KfiFieldFlowActions.ToggleOmrValue:
                    {
                        // The toggled value is followed by the filter step, like the other user
                        // actions.
                        ToggleOmrValue(field_context, field_value_manager);
                        next_action = KfiFieldFlowActions.ApplyFieldProcessingFilters;
                        field_context.UserAction = null;
                        break;
                    }
            }

            action = next_action;
        }

        return FieldManagerResult.Completed;
    }

    /// <summary>
    /// Stores the initialisation result on State. On success, a field that has an ignore action,
    /// may be ignored at entry and is not an empty OMR field takes its blank value and is marked
    /// skipped. Visibility is then refreshed and the next step comes from DetermineNextAction. On
    /// failure it returns None, ending the loop.
    /// </summary>
    internal async Task<KfiFieldFlowActions> ExecuteFieldInitialisation(KfiFieldContext field_context, FieldValueManager field_value_manager, PlaceholderReplacer placeholder_replacer, CancellationToken cancellation_token, KfiContext kfi_context)
    {
        var initilised = await InitialiseField(kfi_context, field_context, field_value_manager, placeholder_replacer, cancellation_token);
        field_context.State.IsInitialised = initilised;

        if (initilised == true)
        {
            if (FieldAutomation.FieldHasIgnoreAction(kfi_context.KfiConfiguration, field_context.FieldConfiguration, _logger)
                && FieldAutomation.CanIgnoreField(kfi_context, field_context, placeholder_replacer, FieldProcessAs.AtEntry, _logger) 
                && FieldAutomation.FieldIsEmptyOmr(field_context) == false)
            {
                field_value_manager.AutomaticFieldValue(field_context.FieldConfiguration.BlankValue, AutomaticValueSources.NotSet);
                field_context.State.WasSkipped = true;
            }

            FieldAutomation.RefreshVisiblity(kfi_context, field_context, field_value_manager, placeholder_replacer, _logger);
            return DetermineNextAction(field_context);
        }
        else
        {
            return KfiFieldFlowActions.None;
        }
    }

    /// <summary>
    /// Returns the first unmet step in a fixed order: reset request, initialisation, skip, page,
    /// processing, pending user action, filters, validation, commit. Example: a processed field
    /// with a BrowseForValueUserAction gets BrowseForValue even when its filters were already
    /// applied. A skipped field with no user action gets None before its page is ever checked.
    /// </summary>
    private static KfiFieldFlowActions DetermineNextAction(KfiFieldContext field_context)
    {
        if (field_context.UserAction is ResetFieldUserAction)
        {
            return KfiFieldFlowActions.ResetField;
        }

        if (field_context.State.IsInitialised == false)
        {
            return KfiFieldFlowActions.InitialiseField;
        }

        if (field_context.State.WasSkipped == true && field_context.UserAction == null)
        {
            return KfiFieldFlowActions.None;
        }

        if (field_context.State.PageDetermined == false)
        {
            return KfiFieldFlowActions.DeterminePage;
        }

        if (field_context.State.IsProcessed == false)
        {
            return KfiFieldFlowActions.ProcessField;
        }

        // User actions are honoured only after the field has been processed. An action type not
        // listed here throws NotSupportedException.
        if (field_context.UserAction != null)
        {
            switch (field_context.UserAction)
            {
                case BrowseForValueUserAction: return KfiFieldFlowActions.BrowseForValue;
                case AdhocZoneRecognitionUserAction: return KfiFieldFlowActions.RecogniseAdhocZone;
                case ToggleOmrValueUserAction: return KfiFieldFlowActions.ToggleOmrValue;
                default:
                    throw new NotSupportedException($"User action {field_context.UserAction.GetType().FullName} is not supported");
            }
        }

        if (field_context.State.ProcessingFiltersApplied == false)
        {
            return KfiFieldFlowActions.ApplyFieldProcessingFilters;
        }

        if (field_context.NeedsValidation())
        {
            return KfiFieldFlowActions.ValidateField;
        }

        if (field_context.State.IsCommitted == false)
        {
            return KfiFieldFlowActions.CommitField;
        }

        return KfiFieldFlowActions.None;
    }

    #region Back-End Processing Methods

    /// <summary>
    /// Builds the field's starting value. It may rerun the ODBC lookup for list values, loads a
    /// list or a single value from the lookup rows or the default, reapplies the earlier value or
    /// the retained value, and then applies barcode values, the sequence number and global or batch
    /// variables, in that order. Any exception is logged and returns false, which stops the field.
    /// </summary>
    private async Task<bool> InitialiseField(KfiContext kfi_context, KfiFieldContext field_context, FieldValueManager field_value_manager, PlaceholderReplacer placeholder_replacer, CancellationToken cancellation_token)
    {
        try
        {
            var field = field_context.FieldConfiguration;
            var field_session = kfi_context.Session.Fields[field_context.Index];

            string default_value = field.DefaultValue ?? string.Empty;
            string[] list_values = Array.Empty<string>();

            // Retain is turned on when the field reuses previous values or the session already
            // retains it. SetRetainFlag also copies the flag to a partner field.
            SetRetainFlag(kfi_context, field_context, field_context.FieldConfiguration.ReusePreviousFieldValue || field_session.Retain);

            if (field.EnableOdbcLookup)
            {
                // Never and OnReturn do nothing here. Only OnEnter and AlwaysOnEnterHideValues run
                // the lookup when the field is entered.
                switch (field.RebuildOdbcLookupList)
                {
                    case OdbcLookupTypes.Never:
                    case OdbcLookupTypes.OnReturn:
                        {
                            break;
                        }

                    case OdbcLookupTypes.OnEnter:
                        {
                            // OnEnter runs the lookup once per session field. OdbcLookupWasRebuilt
                            // is set only for a successful lookup that returns rows, so a failed
                            // or empty lookup is tried again on the next entry.
                            if (field_session.OdbcLookupWasRebuilt == false)
                            {
                                var ol_settings = KfiOdbc.CreateFieldOdbcLookupSettings(field, true, placeholder_replacer);

                                using var resultset = await KfiOdbc.ExecuteFieldOdbcLookupReturningPlaceholdersAsync(
                                    kfi_context.CreateDataSourceLookupHandlerFactory(placeholder_replacer, _logger),
                                    ol_settings,
                                    kfi_context.KfiConfiguration,
                                    field_context.State.FieldValue ?? string.Empty,
                                    string.Empty,
                                    placeholder_replacer,
                                    kfi_context.EventNotifier,
                                    cancellation_token,
                                    _logger);

                                field_session.OdbcLookupWasRebuilt = resultset.Succeeded && resultset.RowsAffected > 0;

                                if (resultset.RowsAffected > 0)
                                {
                                    list_values = resultset.FlattenedResults.ToArray();
                                    // Each row value is surrounded with quotes by
                                    // SurroundWithQuotes and the values are joined with
                                    // semicolons. The result is written into the configuration's
                                    // DefaultValue, so later entries and CommitField work from the
                                    // rebuilt list.
                                    default_value = string.Join(";", list_values.SurroundWithQuotes("\""));
                                }
                                else
                                {
                                    // No rows empties the default, and the configured DefaultValue
                                    // is overwritten with that empty text too.
                                    default_value = string.Empty;
                                }

                                field.DefaultValue = default_value;
                            }

                            break;
                        }

                    // This mode reruns the lookup on every entry and keeps default_value empty.
                    // The rows fill the list without being stored in the configuration.
                    case OdbcLookupTypes.AlwaysOnEnterHideValues:
                        {
                            default_value = string.Empty;

                            var ol_settings = KfiOdbc.CreateFieldOdbcLookupSettings(field, true, placeholder_replacer);

                            using var resultset = await KfiOdbc.ExecuteFieldOdbcLookupReturningPlaceholdersAsync(
                                kfi_context.CreateDataSourceLookupHandlerFactory(placeholder_replacer, _logger),
                                ol_settings,
                                kfi_context.KfiConfiguration,
                                field_context.State.FieldValue ?? string.Empty,
                                string.Empty,
                                placeholder_replacer,
                                kfi_context.EventNotifier,
                                cancellation_token,
                                _logger);

                            if (resultset.RowsAffected > 0)
                            {
                                list_values = resultset.FlattenedResults.ToArray();
                            }

                            break;
                        }

                    default:
                        {
                            break;
                        }
                }
            }

            // The value held before initialisation is captured first, so it can be selected again
            // after the list is rebuilt.
            string field_value = field_context.State.FieldValue ?? string.Empty;

            // With no default and no lookup rows the list is cleared. Otherwise the list comes
            // from the lookup rows or, when there are none, from the default split on semicolons.
            if (string.IsNullOrEmpty(default_value) && list_values?.Any() != true)
            {
                field_value_manager.ClearListItems();
            }
            else
            {
                if (list_values == null || !list_values.Any())
                {
                    list_values = default_value.SplitExtended(";").ToArray();
                }
                // Empty entries are dropped. If nothing remains, a single empty string is used so
                // that list_values[0] below exists.
                list_values = list_values?.Where(s => string.IsNullOrEmpty(s) == false).ToArray() ?? Array.Empty<string>();

                if (!list_values.Any())
                {
                    list_values = new[] { string.Empty };
                }

                // Two or more values fill the list, sorted case-insensitively when SortList is
                // set, and an item is selected only as SelectSingleListItemOrNoneIfEmpty allows.
                // Exactly one value becomes the field value directly, with no list. Example: a
                // default of X alone gives the value X.
                if (list_values.Length > 1)
                {
                    if (field.SortList)
                    {
                        Array.Sort(list_values, StringComparer.CurrentCultureIgnoreCase);
                    }

                    field_value_manager.AppendListItems(list_values, true, false);
                    field_value_manager.SelectSingleListItemOrNoneIfEmpty(FieldSourceInformation.Automatic(AutomaticValueSources.NotSet));
                }
                else
                {
                    field_value_manager.AutomaticFieldValue(list_values[0], AutomaticValueSources.NotSet);
                }

                // The configured default selection is applied on top of the list just built.
                FieldListValue.SelectDefaultItem(field_context, field_value_manager, placeholder_replacer, _logger);
            }

            // A non-empty earlier value is applied again. When SelectListItemOrSetText reports
            // failure, the value is cleared instead.
            if (string.IsNullOrEmpty(field_value) == false 
                && field_value_manager.SelectListItemOrSetText(field_context.FieldConfiguration, field_value, FieldSourceInformation.Automatic(AutomaticValueSources.NotSet), true) == false)
            {
                field_value_manager.ClearFieldValue();
            }

            var retained_value = field_session.RetainedValue;
            // A retained value is first tried as a list item, stopping at the first successful
            // selection. With ListCount 0 no attempt is made and it goes straight to setting the
            // text.
            if (field_context.State.Retain && string.IsNullOrEmpty(retained_value) == false)
            {
                var new_value_selected = false;

                for (int i = 0; i < field_context.State.ListCount; i++)
                {
                    if (field_value_manager.SelectListItemByText(retained_value, FieldSourceInformation.Automatic(AutomaticValueSources.NotSet), false))
                    {
                        new_value_selected = true;
                        break;
                    }
                }

                if (new_value_selected == false)
                {
                    field_value_manager.AutomaticFieldValue(retained_value, AutomaticValueSources.NotSet);

                    // A retained value that is not a list item becomes the text. For a reuse field
                    // with a non-zero increment, a numeric value is then increased and zero-padded
                    // to its old length. Example: retained 007 with increment 1 gives 8 formatted
                    // as #000, which is 008. Non-numeric text only logs a warning and keeps the
                    // text.
                    if (field.ReusePreviousFieldValue && field.IncrementPreviousValueBy != 0)
                    {
                        var length = field_context.State.FieldValue?.Length ?? 0;
                        if (length > 0)
                        {
                            if (int.TryParse(field_context.State.FieldValue, out var i_current_value))
                            {
                                i_current_value += field.IncrementPreviousValueBy;
                                field_value_manager.AutomaticFieldValue(i_current_value.ToString("#" + new string('0', length)), AutomaticValueSources.NotSet);
                            }
                            else
                            {
                                _logger.LogWarning($"Incrementing field #{field_context.Index + 1} '{field.Name}' failed as the value '{field_context.State.FieldValue}' is not numeric");
                            }
                        }
                    }
                }
            }

            // Barcode values run after the list and retained values, so anything they set is
            // applied on top. The sequence number and variables below come later still.
            FieldProcessing.ApplyBatchBarcodeValues(field_context, field, kfi_context.BatchSummary, kfi_context.DocumentSummary, field_value_manager);

            // A positive sequence number is formatted as display text and marks the filters as
            // applied, so the filter step does not run on it.
            if (field.FieldSequenceNumber > 0)
            {
                string formatted_value = FieldProcessing.CleanAndFormatInputTextForDisplay(field, field.FieldSequenceNumber.ToString(), placeholder_replacer, _logger).FormattedText;
                field_value_manager.AutomaticFieldValue(formatted_value, AutomaticValueSources.NotSet);
                field_context.State.ProcessingFiltersApplied = true;
            }

            // ReadFromGlobalVariable gives the variable number for both scopes. A batch variable
            // with no value becomes an empty string.
            if (field.ReadFromGlobalVariable > 0 && field.ReadVariableType == FieldVariableTypes.Global)
            {
                var default_global = await _globalVariables.ReadGlobal(field.ReadFromGlobalVariable);
                field_value_manager.AutomaticFieldValue(default_global, AutomaticValueSources.NotSet);
            }

            if (field.ReadFromGlobalVariable > 0 && field.ReadVariableType == FieldVariableTypes.Batch)
            {
                field_value_manager.AutomaticFieldValue(_batchVariables.ReadValue(field.ReadFromGlobalVariable) ?? string.Empty, AutomaticValueSources.NotSet);
            }

            // The validation result is set to null so earlier results do not carry over to the new
            // value.
            field_value_manager.SetValidationResult(null);
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Works out the zone page. It uses a positive move-to page, a negative one counted back from
    /// the last page, or the page already found for the partner field this zone is positioned
    /// relative to; otherwise it keeps ZonePageNumber. Example: with 5 input pages, -1 gives 5 + 1
    /// - 1 = 5, the last page, and -2 gives 4. Exceptions are logged and return false.
    /// </summary>
    private bool DeterminePage(KfiContext kfi_context, KfiFieldContext field_context, FieldValueManager field_value_manager)
    {
        try
        {
            int zone_page_number = field_context.FieldConfiguration.ZonePageNumber;
            var move_to_page = false;

            // Page moves are considered only when the document has input pages.
            if (kfi_context.DocumentSummary.InputPageCount > 0)
            {
                if (field_context.FieldConfiguration.ZoneMoveToPageNumber > 0)
                {
                    move_to_page = true;
                    zone_page_number = field_context.FieldConfiguration.ZoneMoveToPageNumber;
                }
                else if (field_context.FieldConfiguration.ZoneMoveToPageNumber < 0)
                {
                    move_to_page = true;
                    zone_page_number = kfi_context.DocumentSummary.InputPageCount + 1 + field_context.FieldConfiguration.ZoneMoveToPageNumber;
                }
                else if (field_context.FieldConfiguration.EnablePositionIsRelativeTo
                    && field_context.FieldConfiguration.PositionRelativeToZone != 0)
                {
                    // PositionRelativeToZone is one-based, hence the minus one. The partner's page
                    // is used only once it has been set above zero.
                    var partner_field = kfi_context.Fields[field_context.FieldConfiguration.PositionRelativeToZone - 1];
                    if (partner_field.State.ZonePageNumber > 0)
                    {
                        move_to_page = true;
                        zone_page_number = partner_field.State.ZonePageNumber;
                    }
                }
            }

            // A target outside 1..InputPageCount is only logged when the field may be ignored for
            // a missing page; otherwise an error prompt is shown. The page number is stored in
            // either case.
            if (move_to_page == true)
            {
                if (zone_page_number >= 1 && zone_page_number <= kfi_context.DocumentSummary.InputPageCount)
                {
                    _logger.LogInformation($"Moving zone to page {zone_page_number}");
                }
                else if (field_context.FieldConfiguration.IgnoreFieldIfPageIsMissing)
                {
                    _logger.LogInformation($"Unable to move to page {zone_page_number}, Page does not exist. Zone processing skipped");
                }
                else
                {
                    _userPrompts.ZonePageMissingError($"Unable to move zone to page {zone_page_number} as the page does not exist in this document.");
                }
            }

            field_context.State.ZonePageNumber = zone_page_number;

            // Only a page past the end triggers the skip, and only when IgnoreFieldIfPageIsMissing
            // is set. Example: zone page 7 in a 5-page document, or any positive page when the
            // page count is zero. The field then takes its blank value and is marked skipped.
            if (zone_page_number > kfi_context.DocumentSummary.InputPageCount && field_context.FieldConfiguration.IgnoreFieldIfPageIsMissing)
            {
                field_value_manager.AutomaticFieldValue(field_context.FieldConfiguration.BlankValue, AutomaticValueSources.NotSet);
                field_context.State.WasSkipped = true;
            }

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Discards the page number returned; only the viewer change matters for this step.
    /// </summary>
    private void SelectActivePage(KfiContext kfi_context, KfiFieldContext field_context)
    {
        DetermineAndSelectActivePage(kfi_context.KfiConfiguration, field_context.FieldConfiguration, kfi_context.DocumentSummary, kfi_context.ViewManager, field_context.State.ZonePageNumber);
    }

    /// <summary>
    /// Changes the viewed page only when the viewer can show pages and the zone page differs from
    /// the one on screen. With MaintainViewedPage and a page already viewed, the current page is
    /// kept and returned, unless the field has a non-empty zone rectangle or a recognition type
    /// other than None and GridRecognition. Otherwise the zone page is selected by zero-based
    /// index: zone page 3 while page 1 is viewed selects index 2. A page past the end shows an
    /// error prompt.
    /// </summary>
    private int DetermineAndSelectActivePage(KfiConfiguration kfi, KfiFieldConfiguration field, IDocumentSummary document_summary, IKfiViewManager view_manager, int zone_page_number)
    {
        if (view_manager.CanViewPages && zone_page_number > 0 && zone_page_number != view_manager.ActiveDocument.ViewedPageIndex + 1)
        {
            if (kfi.MaintainViewedPage && view_manager.ActiveDocument.ViewedPageIndex > -1 &&
                !(field.ZoneCoordinates && field.Rectangle.IsEmpty == false
                 || field.RecognitionType != RecognitionTypes.None
                 && field.RecognitionType != RecognitionTypes.GridRecognition))
            {
                return view_manager.ActiveDocument.ViewedPageIndex + 1;
            }

            if (zone_page_number <= document_summary.InputPageCount)
            {
                view_manager.ActiveDocument.SelectPageByIndex(zone_page_number - 1);
            }
            else
            {
                _userPrompts.ZonePageMissingError($"Unable to select zone page for field {field.Index + 1}, page {zone_page_number} no longer exists in this document");
            }
        }

        return zone_page_number;
    }

    /// <summary>
    /// Collects the field's value from its page. It positions the zone, reusing the stored
    /// rectangle for a processed field. Then, when no user action is pending, it runs grid or field
    /// recognition as the settings allow, applies basic values and lookups, may browse
    /// automatically, and normalises sequence numbers and variable-format dates. Cancellation is
    /// checked once before any page work. Exceptions are logged and give Failed.
    /// </summary>
    private async Task<ProcessFieldResult> ProcessField(KfiContext kfi_context, KfiFieldContext field_context, FieldValueManager field_value_manager, PlaceholderReplacer placeholder_replacer, ProcessFieldsOptions process_fields_options, ProcessKfiOptions processing_options, CancellationToken cancellation_token)
    {
        try
        {
            // A field already processed or skipped that may now be ignored at validation takes its
            // blank value and returns Success without any recognition.
            if (field_context.State.IsProcessed || field_context.State.WasSkipped)
            {
                if (FieldAutomation.CanIgnoreField(field_context.KfiContext, field_context, placeholder_replacer, FieldProcessAs.AtValidation, _logger))
                {
                    field_value_manager.AutomaticFieldValue(field_context.FieldConfiguration.BlankValue, AutomaticValueSources.NotSet);
                    field_context.State.WasSkipped = true;
                    return ProcessFieldResult.Success;
                }
            }

            bool perform_recognition = false;

            if (cancellation_token.IsCancellationRequested == true)
            {
                return ProcessFieldResult.Cancelled;
            }

            var field = field_context.FieldConfiguration;
            var kfi = kfi_context.KfiConfiguration;

            int jump_to_page_number = field_context.State.ZonePageNumber;
            // Zero means no zone page was found, so the page on screen is used. When pages can't
            // be viewed it stays zero and recognition is not attempted.
            if (jump_to_page_number == 0 && kfi_context.ViewManager.CanViewPages)
            {
                jump_to_page_number = kfi_context.ViewManager.ActiveDocument.ViewedPageIndex + 1;
            }

            Rectangle zone_rectangle = Rectangle.Empty;

            if (jump_to_page_number > 0)
            {
                perform_recognition = true;

                // The page shown may differ from the zone page when the viewed page is kept.
                // Everything below uses the page this call returns.
                jump_to_page_number = DetermineAndSelectActivePage(kfi, field, kfi_context.DocumentSummary, kfi_context.ViewManager, jump_to_page_number);

                // A processed field keeps its stored rectangle, except in a
                // ResetExceptFlaggedField run. Otherwise the zone position and registration-point
                // status are recalculated on a worker thread.
                if (process_fields_options.Action != ProcessFieldsAction.ResetExceptFlaggedField && field_context.State.IsProcessed)
                {
                    zone_rectangle = field_context.State.ZoneRectangle;

                    if (field_context.State.Visible)
                    {
                        kfi_context.ViewManager.FieldZoneSelected(field_context, null);
                    }
                }
                else
                {
                    var page_context = FieldRecognition.CreateZonalPageSummary(kfi_context.State, kfi_context.DocumentSummary, jump_to_page_number, _logger);
                    var using_rego_points = false;
                    var rego_points_are_valid = false;

                    // The calculation fills zone_rectangle and the two registration flags through
                    // out parameters. They are read only after the task has been awaited.
                    await Task.Run(() => FieldRecognition.CalculateFieldZonePositionAndRegoStatus(
                        kfi_context, 
                        field_context, 
                        page_context, 
                        out zone_rectangle,
                        true, 
                        true,
                        false,
                        _appContext, 
                        () => new PointRecognition(_appContext, kfi_context.CreateDataSourceLookupHandlerFactory(placeholder_replacer, _logger), _logger), 
                        kfi_context.EventNotifier,
                        _memoryServices,
                        _logger,
                        out using_rego_points,
                        out rego_points_are_valid));

                    // Non-empty found points are compared with the template page's minimum for
                    // UpdateRegistrationPointStatus. A missing point list or template counts as
                    // zero.
                    int count_found_points = page_context.PageInfo.FoundPoints?.Where(p => p.IsEmpty == false).Count() ?? 0;
                    int template_page_min_points = page_context.PageInfo.TemplatePage?.MinimumPoints ?? 0;

                    kfi_context.ViewManager.UpdateRegistrationPointStatus(using_rego_points, template_page_min_points, count_found_points, !rego_points_are_valid);

                    // The zone is drawn now only for visible fields that don't need a recognition
                    // search-result zone.
                    if (field_context.State.Visible && field_context.FieldConfiguration.RequiresRecognitionSearchResultZone() == false)
                    {
                        kfi_context.ViewManager.FieldZoneSelected(field_context, new FieldZone { PageNumber = jump_to_page_number, Area = zone_rectangle });
                    }
                }
            }

            // All value collection below is skipped while a user action is pending. The action
            // itself is handled by a later loop step.
            if (field_context.UserAction == null)
            {
                // A zone anchored to another field is not recognised when that anchor field has
                // neither an offset nor a rectangle.
                if (field.EnablePositionIsRelativeTo 
                    && field.PositionRelativeToZone != 0)
                {
                    var partner_field = kfi_context.Fields[field.PositionRelativeToZone - 1];

                    if (partner_field.State.ZoneOffsetIsSet == false)
                    {
                        if (partner_field.State.ZoneRectangle.IsEmpty)
                        {
                            _logger.LogInformation("Skipping Zone Recognition, Zone anchor was not found");
                            perform_recognition = false;
                        }
                    }
                }

                // A field showing its retained value keeps it rather than having recognition
                // overwrite it.
                if (field.RecognitionType != RecognitionTypes.None
                    && FieldUsingRetainedValue(field_context) == true)
                {
                    perform_recognition = false;
                }

                bool is_discovery;
                // Discovery OCR runs only on an empty field. is_discovery also feeds
                // RecheckIgnoreStatus, and it sends the field into recognition below without the
                // zone-size and other checks.
                if (perform_recognition && field.RecognitionType == RecognitionTypes.DiscoveryOcr)
                {
                    is_discovery = string.IsNullOrEmpty(field_context.State.FieldValue);

                    if (is_discovery == false)
                    {
                        perform_recognition = false;
                    }
                }
                else
                {
                    is_discovery = false;
                }

                FieldAutomation.RecheckIgnoreStatus(kfi_context, field_context, placeholder_replacer, is_discovery, _logger);

                // Grid fields need a grid licence. Without it a warning notification is sent and
                // no value is set.
                if (field.IsGrid)
                {
                    if (_appContext.License.LicensedForGrids == true)
                    {
                        try
                        {
                            int start_page = jump_to_page_number;
                            // Grid recognition covers the zone page through the last page.
                            // Example: starting at page 2 of 5 gives a range of 4.
                            int page_range = kfi_context.DocumentSummary.InputPageCount - start_page + 1;
                            var profile_manager = kfi_context.GridProfileManagerFactory.Create(kfi, field);

                            var grid_processing_options = new GridProcessingOptions
                            {
                                IsHeadless = kfi_context.IsRouting,
                            };

                            // Routing runs and fields set to send to exceptions always raise
                            // exceptions automatically. Otherwise the processing option may ask
                            // for a manual redirect instead.
                            if (field.SendToExceptions || kfi_context.IsRouting)
                            {
                                grid_processing_options.AutoValidationErrorHandling = AutoValidationErrorHandling.AutoException;
                            }
                            else
                            {
                                switch (processing_options.AutoGridProcessingErrorHandling)
                                {
                                    case AutoGridProcessingErrorHandling.AvoidExceptionsWithManualRedirect:
                                        grid_processing_options.AutoValidationErrorHandling = AutoValidationErrorHandling.Manual;
                                        break;

                                    case AutoGridProcessingErrorHandling.DoNotAvoidExceptions:
                                    default:
                                        grid_processing_options.AutoValidationErrorHandling = AutoValidationErrorHandling.AutoException;
                                        break;
                                }
                            }

                            var result = LineItemsUtil.PerformGridRecognition(kfi_context.OwnerWindow, kfi_context.DocumentSummary, start_page, page_range, kfi_context, field_context, placeholder_replacer, kfi_context.LineItemsProcessingDialog, profile_manager, _appContext, grid_processing_options, _memoryServices, _logger);

                            // A manual redirect ends processing at once. ExecuteCore then returns
                            // ManualRedirectGridDocument without marking the field processed.
                            if (result.ManualRedirectToExceptions)
                            {
                                return ProcessFieldResult.ManualRedirectGridDocument;
                            }

                            // The field gets a fixed marker text when the grid has rows, and stays
                            // empty when the grid is empty. A non-empty invalid grid also gets a
                            // general error.
                            field_value_manager.AutomaticFieldValue(result.IsEmpty ? string.Empty : "<<GridValues>>", AutomaticValueSources.NotSet);

                            if (result.IsEmpty == false && result.IsValid == false)
                            {
                                field_value_manager.SetValidationResult(FieldValidationResult.FromError(new FieldError { Level = ErrorLevels.Error, Code = FieldErrorCodes.GeneralError, Message = "Grid error" }));
                            }
                        }
                        catch (Exception ex)
                        {
                            _logger.LogError("{ex}", ex);
                            // A grid failure is logged and leaves the field empty.
                            field_value_manager.AutomaticFieldValue(string.Empty, AutomaticValueSources.NotSet);
                        }
                    }
                    else
                    {
                        kfi_context.EventNotifier.NotifyWarning(new NotificationEvent($"This computer is not licensed for Line Items. Unable to process field {field.Name}", ApplicationInstance.ApplicationInfo.ApplicationName));
                    }
                }
                else if (is_discovery
                         || (perform_recognition 
                             && field.RecognitionType != RecognitionTypes.None 
                             && (string.IsNullOrEmpty(field_context.State.FieldValue) && field_context.State.OperatorClearedField == false || string.IsNullOrEmpty(field_context.State.FieldValue) == false && field.WriteToGlobalVariable > 0)
                             && field_context.FieldConfiguration.SupportsAdhocRecognition()
                             && field_context.State.IsProcessed == false
                             && zone_rectangle.Width > 0 && zone_rectangle.Height > 0
                         ))
                {
                    // DO NOT USE Task.Delay As this mimics the way it was in .net framework. But in .net core this causes the socket connection to keep disconnecting and reconnecting
                    // So instead use Task.Run and we wait for it in the AsyncContext,.Run call at a higher stack frame.
                    await Task.Run(() => FieldRecognition.PerformFieldRecognition(kfi_context, field_context, field_value_manager, jump_to_page_number, field_context.State.ZoneRectangle, _appContext, placeholder_replacer, _memoryServices, _logger));
                    // The recognition branch above needs, for non-grid fields, a zone of positive
                    // width and height and an unprocessed field that supports ad-hoc recognition.
                    // It also needs either an empty value the operator did not clear, or a value
                    // that is written to a global variable. Visibility is refreshed after
                    // recognition has set the value.
                    FieldAutomation.UpdateVisibility(kfi_context, field_context, field_value_manager, placeholder_replacer, _logger);
                }

                // Basic values and lookups run whether or not recognition happened. Their result
                // is not checked here.
                await ApplyBasicFieldValue(kfi_context, field_context, field_value_manager, placeholder_replacer, cancellation_token);

                // Auto-browse runs only in normal or reprocess runs, only while the field is empty
                // with fewer than two list items, and only when the field can't be ignored or
                // ignores itself. During an early submit, non-mandatory fields are skipped with a
                // warning.
                if (field.AutoBrowseIntegration != AutoBrowseIntegrationWhen.Never)
                {
                    if (process_fields_options.Action == ProcessFieldsAction.NormalProcess || process_fields_options.Action == ProcessFieldsAction.ReprocessFromFirstField || process_fields_options.Action == ProcessFieldsAction.ReprocessFromFlaggedField)
                    {
                        if (string.IsNullOrEmpty(field_context.State.FieldValue) && field_context.State.ListCount < 2)
                        {
                            if (FieldAutomation.CanIgnoreField(kfi_context, field_context, placeholder_replacer, FieldProcessAs.AtValidation, _logger) == false
                                || FieldAutomation.FieldIgnoresItself(kfi_context, field_context, placeholder_replacer, _logger))
                            {
                                if (process_fields_options.SubmittedBeforeLastField && field.IsMandatory == false)
                                {
                                    _logger.LogWarning($"Skipping auto-browse of non-manadatory field #{field.Index + 1} '{field.Name}' while attempting submit");
                                }
                                else
                                {
                                    _logger.LogInformation("Automatically Pressing F3 (Field = " + field.Name + ")");
                                    await _browseService.BrowseForValue(_appContext, kfi_context, field_context, field_value_manager, placeholder_replacer, cancellation_token);
                                }
                            }
                        }
                    }
                }

                // The sequence number is applied again after lookups and browsing, so it takes
                // precedence over values set there.
                if (field.FieldSequenceNumber > 0)
                {
                    string formatted_value = FieldProcessing.CleanAndFormatInputTextForDisplay(field, field.FieldSequenceNumber.ToString(), placeholder_replacer, _logger).FormattedText;
                    field_value_manager.AutomaticFieldValue(formatted_value, AutomaticValueSources.NotSet);
                    field_context.State.ProcessingFiltersApplied = true;
                }

                // Variable-format date fields with a date mask are parsed from any recognised
                // format and rewritten in the mask's native format. A parse or format failure only
                // logs and keeps the text.
                if (field.IsDate
                    && FieldDateTimeFormatter.IsVariableFormat(field.Format)
                    && string.IsNullOrEmpty(field.DateMask) == false
                    && string.IsNullOrEmpty(field_context.State.FieldValue) == false)
                {
                    if (DateUtil.ConvertDateUnknownFormat(field_context.State.FieldValue, out DateTime dt_field_value, _logger))
                    {
                        try
                        {
                            var formatted_value = dt_field_value.ToString(DateUtil.DateFormatToNative(field.DateMask));
                            if (formatted_value != field_context.State.FieldValue)
                            {
                                _logger.LogInformation("Converting variable date '{original_date:l}' to '{formatted_date:l}' using processing format '{format:l}'", field_context.State.FieldValue, formatted_value, field.DateMask);
                                field_value_manager.AutomaticFieldValue(formatted_value, AutomaticValueSources.NotSet);
                            }
                        }
                        catch (Exception)
                        {
                            _logger.LogWarning("Failed to format date '{date_value}' using pattern '{format:l}' ", dt_field_value, field.DateMask);
                        }
                    }
                    else
                    {
                        _logger.LogDebug("Failed to convert variable date value '{date_value}'", field_context.State.FieldValue);
                    }
                }
            }

            // Hidden fields without a validation error are flagged processed here. ExecuteCore
            // also sets the flag from the Success result.
            if (field_context.State.Visible == false && field_context.HasValidationError() == false && field_context.State.IsProcessed == false)
            {
                field_context.State.IsProcessed = true;
            }

            return ProcessFieldResult.Success;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return ProcessFieldResult.Failed;
        }
    }

    /// <summary>
    /// Fills an empty date field with today's date and an empty 99:99 numeric field with the
    /// current time. It then applies previous-field and custom-extract values, records data for
    /// value reuse, and runs the field lookup when ShouldProcessFieldLookups allows it. Returns
    /// false when the lookup fails or anything throws, after logging.
    /// </summary>
    private async Task<bool> ApplyBasicFieldValue(KfiContext kfi_context, KfiFieldContext field_context, FieldValueManager field_value_manager, PlaceholderReplacer placeholder_replacer, CancellationToken cancellation_token)
    {
        try
        {
            if (field_context.FieldConfiguration.IsDate
                && field_context.FieldConfiguration.UseTodaysDate
                && string.IsNullOrEmpty(field_context.State.FieldValue))
            {
                field_value_manager.AutomaticFieldValue(FieldProcessing.FormatCurrentDate(field_context.FieldConfiguration), AutomaticValueSources.NotSet);
            }

            if (field_context.FieldConfiguration.IsNumeric
                && field_context.FieldConfiguration.Format == "99:99"
                && field_context.FieldConfiguration.UseCurrentTime
                && string.IsNullOrEmpty(field_context.State.FieldValue))
            {
                field_value_manager.AutomaticFieldValue(FieldDateTimeFormatter.FormatCurrentTime(), AutomaticValueSources.NotSet);
            }

            FieldProcessing.ExtractValueFromPreviousField(_appContext, kfi_context, field_context, field_value_manager, placeholder_replacer, _batchContext, _logger);

            if (FieldProcessing.ExtractValueFromCustomExtract(kfi_context, field_context, field_value_manager, placeholder_replacer, _logger, out string extract_value))
            {
                // A custom extract replaces the value unless the value already starts with the
                // extract. It also marks the filters applied, so DetermineNextAction skips the
                // filter step for that text.
                if (string.IsNullOrEmpty(field_context.State.FieldValue) || field_context.State.FieldValue.StartsWith(extract_value) == false)
                {
                    field_value_manager.AutomaticFieldValue(extract_value, AutomaticValueSources.NotSet);
                    field_context.State.ProcessingFiltersApplied = true;
                }
            }

            FieldProcessing.AddFieldToReusePreviousValue(kfi_context, field_context, field_value_manager, _logger);

            /*
                We need to use continue here to by pass the field processing lookups as the lookups overwrite the value set from above by previous field and custom extract routines. 
                But we need to use it only when there are no issues for example no integration issues as defined in field.SkipLookupWhenFieldAlreadyHasValue setting.
                We still need lookups to operate when no values are found (i.e. for new users) this skip lookup mechanism is not available for that purpose as it will confuse the user.
                So if nothing is found by in the previous field or the custom extract fails we break and continue on to the lookups like normal.
            */
            if (ShouldProcessFieldLookups(field_context))
            {
                if (await FieldProcessing.ProcessFieldLookup(_appContext, kfi_context, field_context, field_value_manager, placeholder_replacer, kfi_context.OwnerWindow, cancellation_token, _logger) == false)
                {
                    return false;
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Checks in order. A processed field gets no lookup. A field showing its retained value gets
    /// one, unless that value came from fresh automatic recognition. A field gets one when it holds
    /// accepted non-list text, or an internal value from exception data on a field that
    /// re-evaluates on dependency changes, or any value while SkipLookupWhenFieldAlreadyHasValue is
    /// off, or an empty value. That leaves false only for those two exclusions and for a non-empty
    /// value with the skip setting on.
    /// </summary>
    private static bool ShouldProcessFieldLookups(KfiFieldContext field_context)
    {
        if (field_context.State.IsProcessed == true)
        {
            //Because we have skipped ProcessField above in the case we don't want to process field these should be processed from field.ProcessField but required re-architectural changes above foe now
            //So these values will be set here for now. The reason for the IgnoreFromHereIfIgnored is because we use bool array hash table to control processing would need some 
            //rewriting see IgnoreFromHereIfIgnored for more details.

            return false;
        }

        if (FieldUsingRetainedValue(field_context))
        {
            if (field_context.State.Retain
                && field_context.Session.RetainedValueSourceInformation != null
                && field_context.Session.RetainedValueSourceInformation.ValueSource == ValueSources.KfiAutomatic
                && field_context.Session.RetainedValueSourceInformation.ManualValueSource == ManualValueSources.FromFreshRecognition)
            {
                //This needs to be reloaded here as this is a retained value from fresh recognition.
                return false;
            }

            return true;
        }

        if (field_context.FieldConfiguration.AcceptNonListEntry && string.IsNullOrEmpty(field_context.State.FieldValue) == false)
        {
            return true;
        }

        if (string.IsNullOrEmpty(field_context.State.FieldValue) == false 
            && field_context.FieldConfiguration.ReEvaluateOdbcLookupWhenDepedencyFieldValuesChange
            && field_context.State.ValueSourceInformation != null 
            && field_context.State.ValueSourceInformation.ValueSource == ValueSources.Internal
            && field_context.State.ValueSourceInformation.AutomaticValueSource == AutomaticValueSources.ExceptionData)
        {
            return true;
        }

        if (string.IsNullOrEmpty(field_context.State.FieldValue) == false && field_context.FieldConfiguration.SkipLookupWhenFieldAlreadyHasValue == false)
        {
            return true;
        }

        if (string.IsNullOrEmpty(field_context.State.FieldValue))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True only when retaining or reusing is on, a retained value exists, and the current value
    /// equals it exactly; string.Equals compares ordinally and case-sensitively.
    /// </summary>
    private static bool FieldUsingRetainedValue(KfiFieldContext field_context)
    {
        if (field_context.State.Retain || field_context.FieldConfiguration.ReusePreviousFieldValue)
        {
            if (!string.IsNullOrEmpty(field_context.Session.RetainedValue))
            {
                return string.Equals(field_context.State.FieldValue, field_context.Session.RetainedValue);
            }
        }

        return false;
    }

    /// <summary>
    /// Handles a zone drawn by the user. It checks the zone size, recognises text in it for
    /// non-grid fields with a recognition type, merges that text into the existing text when
    /// multiple selections are allowed, cleans it through recognition validation and sets it as a
    /// manual value. Errors are logged and swallowed, so ExecuteCore still goes on to the filter
    /// step.
    /// </summary>
    private async Task RecogniseAdhocZone(KfiContext kfi_context, KfiFieldContext field_context, FieldValueManager field_value_manager, PlaceholderReplacer placeholder_replacer, AdhocZoneRecognitionUserAction recognition_params, CancellationToken cancellation_token, IMemoryServices memory_services)
    {
        try
        {
            // Counts a keystroke for the drawn zone, and again below when a value is applied.
            _appContext.KeystrokesCounter++;

            // PageIndex is zero-based; the zone page number is one-based.
            int zone_page_number = recognition_params.PageIndex + 1;
            var zone_rectangle = recognition_params.ZoneRectangle;
            var existing_text = field_context.State.FieldValue ?? string.Empty;

            _logger.LogInformation("Existing zone text = " + existing_text);

            var document_pageob = kfi_context.DocumentSummary.Pages.PageAtIndex(zone_page_number - 1);
            var image_ref = document_pageob.PageReference;

            var field = field_context.FieldConfiguration;

            if (field.IsGrid)
            {
                // A grid zone with no size is replaced by the whole page image.
                if (zone_rectangle.HasSize() == false)
                {
                    var info = ImageInfoQuery.GetImageInfo(image_ref, _logger);
                    zone_rectangle = new Rectangle(0, 0, info.ImageWidth, info.ImageHeight);
                }
            }

            bool has_size = false;
            if (zone_rectangle.HasSize())
            {
                has_size = true;

                // Zones narrower than 18 are enlarged when at least 10 wide and ignored when
                // narrower, and height follows the same rule. Example: a width of 8 is below 10,
                // so no recognition runs.
                if (zone_rectangle.Width < 18)
                {
                    if (zone_rectangle.Width >= 10)
                    {
                        _logger.LogWarning($"Expanding small adhoc zone width from {zone_rectangle.Width} to {18}");
                        zone_rectangle.Width += 18;
                    }
                    else
                    {
                        _logger.LogWarning($"Ignoring small adhoc zone with width {zone_rectangle.Width} which is under the min acceptable of {10}");
                        has_size = false;
                    }
                }

                if (has_size && zone_rectangle.Height < 18)
                {
                    if (zone_rectangle.Height >= 10)
                    {
                        _logger.LogWarning($"Expanding small adhoc zone height from {zone_rectangle.Height} to {18}");
                        zone_rectangle.Height += 18;
                    }
                    else
                    {
                        _logger.LogWarning($"Ignoring small adhoc zone with height {zone_rectangle.Height} which is under the min acceptable of {10}");
                        has_size = false;
                    }
                }
            }

            // The previous search area and selection range are cleared and the drawn rectangle is
            // stored, even when the zone is then ignored for its size.
            field_context.State.RecognitionSearchResultArea = null;
            field_context.State.UserDrawnZoneRectangle = zone_rectangle;
            field_context.State.TextSelectionRange = null;

            if (has_size)
            {
                memory_services.LogDiagnostics();

                if (field.RecognitionType != RecognitionTypes.None && field.IsGrid == false)
                {
                    // Recognition runs on a worker thread. zone_rectangle is passed by ref and may
                    // be adjusted there, and the result's page, confidence, fill, mark count and
                    // discovery profile are copied to State.
                    var recognition_pages = FieldRecognition.GetRecognitionPageSetForField(kfi_context.State, field_context.FieldConfiguration, kfi_context.DocumentSummary, true, zone_page_number, _logger);
                    var recognition_options = FieldRecognition.CreateFieldRecognitionOptions(field, true);

                    string text;
                    using (var image_processor = new ImageProcessor_Class(_logger))
                    {
                        var result = (await Task.Run(() => FieldRecognition.PerformRecognitionOnFieldForProcessing(image_processor, kfi_context, field_context, _appContext, placeholder_replacer, recognition_pages, recognition_options, ref zone_rectangle, true, false, _memoryServices, _logger))).Result;

                        text = result.Text ?? string.Empty;
                        // A result page of zero keeps the page the zone was drawn on.
                        field_context.State.ZonePageNumber = result.PageNumber > 0 ? result.PageNumber : zone_page_number;
                        field_context.State.RecognitionConfidence = (decimal)result.Confidence;
                        field_context.State.ZoneFillPercentage = Convert.ToDecimal(result.FillPercentage);
                        field_context.State.HasQuestionableFill = result.HasQuestionableFill;
                        field_context.State.LineMarkCount = result.MarkCount;
                        field_context.State.DiscoveryProfileName = result.DiscoveryProfileName;
                    }

                    // Barcode recognition updates only the recognition details here; its text is
                    // not applied as the value.
                    if (field.RecognitionType != RecognitionTypes.Barcode)
                    {
                        // With multiple selections, the recognised text replaces the selected
                        // range of the existing text, joined with the delimiter, and the new
                        // selection start falls right after the inserted text. Example: a start of
                        // 0 adds no prefix, and an end at or past the existing length adds no
                        // suffix.
                        if (field.AllowMultipleAdhocSelections)
                        {
                            int start = recognition_params.TextSelectionRange.Start;
                            int end = recognition_params.TextSelectionRange.End;

                            if (start > 0)
                            {
                                text = existing_text.SafeSubstring(0, start) + field.AdhocSelectionDelimiter + text;
                            }

                            field_context.State.TextSelectionRange = new TextSelectionRange { Start = text.Length };

                            if (end < existing_text.Length)
                            {
                                var suffix = existing_text.SafeSubstring(end);
                                text += field.AdhocSelectionDelimiter + suffix;
                            }
                        }

                        // Recognition validation supplies the cleansed text. It may also report
                        // the filters as already applied, which stops the filter step from running
                        // on this text.
                        var validation_result = FieldValidation.ValidateRecognitionValue(kfi_context, field_context, placeholder_replacer, text, null, _logger);
                        text = validation_result.CleansedText;

                        _appContext.KeystrokesCounter++;

                        _logger.LogInformation("Final zone text = " + text);

                        field_value_manager.SelectListItemOrSetText(field_context.FieldConfiguration, text, FieldSourceInformation.Manual(ManualValueSources.NotSet), true);
                        if (validation_result.ProcessingFiltersApplied == true)
                        {
                            field_context.State.ProcessingFiltersApplied = true;
                        }
                    }
                }

                memory_services.LogDiagnostics();

                // Discovery fields have the zone redrawn with the final, possibly adjusted,
                // rectangle.
                if (field.RecognitionType == RecognitionTypes.DiscoveryOcr)
                {
                    _logger.LogInformation("Redrawing ad-hoc OCR zone for current Discovery field");
                    kfi_context.ViewManager.FieldZoneSelected(field_context, new FieldZone { PageNumber = zone_page_number, Area = zone_rectangle });
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Applies a manual choice. Index -1 means free text: the list selection is cleared and the
    /// text set, with a warning logged only when the field has a list and rejects non-list entries.
    /// Any other index selects that item. A partner field then gets the matching item selected when
    /// the index is in range, or its selection cleared.
    /// </summary>
    public void SelectListItemOrSetText(KfiContext kfi_context, IKfiFieldContext field_context, FieldValueManager field_value_manager, string new_value, int selected_index)
    {
        if (selected_index == -1)
        {
            if (field_context.State.ListCount > 0 && field_context.FieldConfiguration.AcceptNonListEntry == false && string.IsNullOrEmpty(new_value) == false)
            {
                _logger.LogWarning($"Unable to apply non-list entry to field #{field_context.Number}: Value='{new_value}'");
            }

            field_value_manager.SetListIndex(-1);
            field_value_manager.ManualFieldValue(new_value, ManualValueSources.NotSet);
        }
        else
        {
            field_value_manager.SelectListItemAtIndex(selected_index, FieldSourceInformation.Manual(ManualValueSources.NotSet));

            if (field_context.FieldConfiguration.HasPartnerField)
            {
                var partner_index = field_context.FieldConfiguration.PartnerIndex;
                var partner_field_value_manager = kfi_context.CreateValueManagerForField(partner_index, _logger);

                if (selected_index < partner_field_value_manager.FieldState.ListCount)
                {
                    partner_field_value_manager.SelectListItemAtIndex(field_context.State.ListIndex, FieldSourceInformation.Manual(ManualValueSources.NotSet));
                }
                else
                {
                    _logger.LogWarning($"Unable to select corresponding partner field value, list index {field_context.State.ListIndex} is out of range");
                    partner_field_value_manager.SelectListItemAtIndex(-1, FieldSourceInformation.Manual(ManualValueSources.NotSet));
                }
            }
        }
    }

    /// <summary>
    /// The toggle is worked out from the current text, empty when null, and applied as a manual
    /// value.
    /// </summary>
    private void ToggleOmrValue(KfiFieldContext field_context, FieldValueManager field_value_manager)
    {
        _logger.LogInformation($"Toggling field #{field_context.Index + 1} OMR values");
        var toggled_val = FieldProcessing.ToggleOmrValue(field_context.FieldConfiguration, field_context.State.FieldValue ?? string.Empty);
        field_value_manager.ManualFieldValue(toggled_val, ManualValueSources.NotSet);
    }

    /// <summary>
    /// Writes the filtered text back using the source the filter reports. A Manual source throws;
    /// any other unlisted source writes nothing. Otherwise it returns true.
    /// </summary>
    private bool ApplyProcessingFilters(KfiFieldContext field_context, FieldValueManager field_value_manager, ReplacePlaceholdersDelegate placeholder_replacer)
    {
        var result = FieldProcessing.ApplyProcessingFilters(field_context.State.FieldValue, field_context.FieldConfiguration, placeholder_replacer, _logger);

        switch (result.TextSource)
        {
            case InputTextSourceTypes.Automatic:
                field_value_manager.AutomaticFieldValue(result.NewText, AutomaticValueSources.NotSet);
                break;

            case InputTextSourceTypes.Internal:
                field_value_manager.InternalFieldValue(result.NewText);
                break;

            case InputTextSourceTypes.Manual:
                throw new NotSupportedException("Manual field value source is supported in this context");
        }

        return true;
    }

    #endregion

    #region Processing Methods

    /// <summary>
    /// Works on a clone of the value manager whose ResetOtherFlagsWhenFieldValueIsChanged is off. A
    /// valid result is stored and returns true. AcceptAnyway stores the errors as the field's
    /// exceptions and marks the field valid. Otherwise, when spelling errors should prompt, the
    /// spell-check prompt runs and its errors replace the earlier unknown-word errors. The final
    /// result is stored, and the method returns true only when the field has no validation error.
    /// </summary>
    public bool ValidateField(KfiContext kfi_context, IKfiFieldContext field_context, FieldValueManager field_value_manager, PlaceholderReplacer placeholder_replacer, ValidationErrorActions validation_error_handling, bool override_validation, SpellingErrorActions spelling_error_action)
    {
        // None of the validators should change the automatic field values.  Doing so causes auto text-processing filters to be retriggered which can cause new spelling errors to generate.
        field_value_manager = field_value_manager.Clone();
        field_value_manager.ResetOtherFlagsWhenFieldValueIsChanged = false;

        var validation_result = ValidateFieldCore(kfi_context, field_context, field_value_manager, placeholder_replacer, override_validation);
        if (validation_result.IsValid)
        {
            field_value_manager.SetValidationResult(validation_result);
            return true;
        }

        if (validation_error_handling == ValidationErrorActions.AcceptAnyway)
        {
            field_context.State.Exceptions = validation_result.Errors;
            field_value_manager.SetValidationResult(FieldValidationResult.Valid());
            return true;
        }

        if (spelling_error_action == SpellingErrorActions.Prompt)
        {
            // Old unknown-word errors are removed after the prompt, and the prompt's errors are
            // added only if it still fails, so a corrected word clears them. If the prompt throws,
            // the earlier errors stay.
            var spelling_errors = validation_result.Errors.Where(e => e.Code == FieldErrorCodes.UnknownWord).ToList();
            if (spelling_errors.Any())
            {
                try
                {
                    var spell_error_result = RunSpellCheckerPrompt(kfi_context, field_context, field_value_manager, placeholder_replacer);

                    // Remove previous spelling errors
                    spelling_errors.ForEach(e => validation_result.Errors.Remove(e));

                    // Write back potential modified validation state.
                    if (!spell_error_result.IsValid)
                    {
                        validation_result.Errors.AddRange(spell_error_result.Errors);
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError("{ex}", ex);
                }
            }
        }

        field_value_manager.SetValidationResult(validation_result);
        return !field_context.HasValidationError();
    }

    /// <summary>
    /// Collects errors from recognition warnings, from an invalid grid result, and from the
    /// validator chain in order. The chain stops at the first failing validator unless that one is
    /// the spelling validator, so a spelling failure still lets later validators run. A validator
    /// that throws is logged and skipped. Warnings the user already ignored are removed. Remaining
    /// errors are cleared either by writing ErrorSubstitutionText as the value or when
    /// override_validation is set.
    /// </summary>
    private FieldValidationResult ValidateFieldCore(KfiContext kfi_context, IKfiFieldContext field_context, FieldValueManager field_value_manager, PlaceholderReplacer placeholder_replacer, bool override_validation)
    {
        var result = new FieldValidationResult { Errors = new List<FieldError>() };

        var input_text_formatter = InputTextFormatterFactory.Create(field_context.FieldConfiguration, _logger);
        var data_source_lookup_handler_factory = kfi_context.CreateDataSourceLookupHandlerFactory(placeholder_replacer, _logger);

        IEnumerable<IInputTextValidator> validators = InputTextValidatorFactory.GetValidatorChain(_appContext, field_context.FieldConfiguration, kfi_context.SpellCheckerPrompt, input_text_formatter, kfi_context.OdbcImageViewer, data_source_lookup_handler_factory, kfi_context.IntegrationEvents, kfi_context.EventNotifier, _logger);

        var validation_context = new InputTextValidationContext(_appContext, kfi_context.KfiConfiguration, field_context.FieldConfiguration, field_context.State, placeholder_replacer, kfi_context.OwnerWindow, kfi_context.IsRouting, kfi_context.BatchSummary, kfi_context.DocumentSummary, kfi_context.ItemProgressFactory);

        if (field_context.State.RecognitionWarnings?.Count > 0)
        {
            result.Errors.AddRange(field_context.State.RecognitionWarnings);
        }

        if (field_context.State.GridResult != null && field_context.State.GridResult.IsEmpty == false && field_context.State.GridResult.IsValid == false)
        {
            result.Errors.Add(new FieldError { Level = ErrorLevels.Error, Code = FieldErrorCodes.GeneralError, Message = "Grid error" });
        }

        foreach (var input_text_validator in validators)
        {
            try
            {
                var validation_result = RunInputTextValidatorAndApplyFieldTextChanges(field_context, input_text_validator, validation_context, field_value_manager);
                if (validation_result.IsValid == false)
                {
                    _logger.LogWarning("Validation failed: Error='" + validation_result.ErrorMessage + "'");
                    result.Errors.Add(new FieldError { Level = ErrorLevels.Error, Code = ConvertValidationErrorCodeToFieldErrorCode(validation_result.ErrorCode), Message = validation_result.ErrorMessage });

                    if (input_text_validator is not SpellingValidator)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        // Ignored warnings are matched with IsEqualTo, so a new error object with the same content
        // still counts as ignored.
        if (result.HasWarnings)
        {
            var warnings = result.Errors.Where(error => error.Level == ErrorLevels.Warning).ToList();

            if (field_context.State.IgnoredWarnings != null)
            {
                foreach (var warning in warnings)
                {
                    if (field_context.State.IgnoredWarnings.Any(w => w.IsEqualTo(warning)))
                    {
                        result.Errors.Remove(warning);
                    }
                }
            }
        }

        if (result.IsValid == false)
        {
            // Substitution text takes precedence over the override. Example: a failing field with
            // substitution text gets that text as its value and returns a valid result.
            if (string.IsNullOrEmpty(field_context.FieldConfiguration.ErrorSubstitutionText) == false)
            {
                field_value_manager.AutomaticFieldValue(field_context.FieldConfiguration.ErrorSubstitutionText, AutomaticValueSources.NotSet);
                result.Errors.Clear();
            }
            else if (override_validation)
            {
                _logger.LogInformation($"Overriding validation errors on field #{field_context.Number}");
                result.Errors.Clear();
            }
        }

        return result;
    }

    /// <summary>
    /// Runs only a spelling validator for the field's dictionary on the current value. A failure
    /// becomes one error whose code is mapped, so a spelling failure gives UnknownWord.
    /// </summary>
    private FieldValidationResult RunSpellCheckerPrompt(KfiContext kfi_context, IKfiFieldContext field_context, FieldValueManager field_value_manager, PlaceholderReplacer placeholder_replacer)
    {
        var result = new FieldValidationResult { Errors = new List<FieldError>() };

        var validation_context = new InputTextValidationContext(_appContext, kfi_context.KfiConfiguration, field_context.FieldConfiguration, field_context.State, placeholder_replacer, kfi_context.OwnerWindow, kfi_context.IsRouting, kfi_context.BatchSummary, kfi_context.DocumentSummary, kfi_context.ItemProgressFactory);

        var input_text_validator = new SpellingValidator(SpellChecker.Instance, kfi_context.SpellCheckerPrompt, field_context.FieldConfiguration.DictionaryName, true, _logger);
        var validation_result = RunInputTextValidatorAndApplyFieldTextChanges(field_context, input_text_validator, validation_context, field_value_manager);
        if (validation_result.IsValid == false)
        {
            _logger.LogWarning("Validation failed: Error='" + validation_result.ErrorMessage + "'");
            result.Errors.Add(new FieldError { Level = ErrorLevels.Error, Code = ConvertValidationErrorCodeToFieldErrorCode(validation_result.ErrorCode), Message = validation_result.ErrorMessage });
        }

        return result;
    }

    /// <summary>
    /// Validator state is kept per validator name in the field state and created on first use, so
    /// repeated validation of the same field reuses it. Text a validator changes is written back
    /// through the value manager with the source the validator reports.
    /// </summary>
    private InputTextValidationResult RunInputTextValidatorAndApplyFieldTextChanges(IKfiFieldContext field_context, IInputTextValidator input_text_validator, IInputTextValidationContext validation_context, FieldValueManager field_value_manager)
    {
        if (!field_context.State.ValidatorStates.TryGetValue(input_text_validator.Name, out var validator_state))
        {
            validator_state = input_text_validator.CreateInitialState();
            field_context.State.ValidatorStates.Add(input_text_validator.Name, validator_state);
        }

        _logger.LogDebug("Running input text validator " + input_text_validator.Name);
        var validation_result = input_text_validator.ValidateValue(field_context.State.FieldValue, validator_state, validation_context);

        if (validation_result.TextWasModified)
        {
            _logger.LogDebug($"Text was modified: NewValue='{validation_result.ModifiedText}' Source='{validation_result.TextSource}'");
            switch (validation_result.TextSource)
            {
                case InputTextSourceTypes.Automatic:
                    field_value_manager.AutomaticFieldValue(validation_result.ModifiedText, AutomaticValueSources.NotSet);
                    break;

                case InputTextSourceTypes.Internal:
                    field_value_manager.InternalFieldValue(validation_result.ModifiedText);
                    break;

                case InputTextSourceTypes.Manual:
                    field_value_manager.ManualFieldValue(validation_result.ModifiedText, ManualValueSources.NotSet);

                    break;
            }
        }

        return validation_result;
    }

    /// <summary>
    /// Any validator error code not listed here becomes GeneralError.
    /// </summary>
    private static FieldErrorCodes ConvertValidationErrorCodeToFieldErrorCode(ValidationErrorCodes error_code) => error_code switch
    {
        ValidationErrorCodes.MatchValidationError => FieldErrorCodes.FailedValidationRules,
        ValidationErrorCodes.ListValidationError => FieldErrorCodes.NonListEntryError,
        ValidationErrorCodes.SpellingValidationError => FieldErrorCodes.UnknownWord,
        _ => FieldErrorCodes.GeneralError,
    };

    /// <summary>
    /// For UpdateList fields, the trimmed value is added to the semicolon list in DefaultValue when
    /// no case-insensitive match exists, so InitialiseField includes it in later lists. Errors are
    /// logged, and the method still returns true.
    /// </summary>
    private bool CommitField(KfiFieldContext field_context)
    {
        var field = field_context.FieldConfiguration;

        try
        {
            if (field.UpdateList && string.IsNullOrWhiteSpace(field_context.State.FieldValue) == false)
            {
                var trimmed_value = field_context.State.FieldValue.Trim();

                var values_list = (field.DefaultValue ?? string.Empty).SplitExtended(";").Where(v => string.IsNullOrEmpty(v) == false).ToList();
                if (values_list.Contains(trimmed_value, StringComparer.CurrentCultureIgnoreCase) == false)
                {
                    values_list.Add(trimmed_value);
                    field.DefaultValue = string.Join(";", values_list.SurroundWithQuotes("\""));
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }

        return true;
    }

    /// <summary>
    /// Moves current validation warnings into IgnoredWarnings, skipping duplicates by IsEqualTo.
    /// Recognition warnings are copied there too and then cleared. Finally, warnings are ignored on
    /// every group whose last member is this field. ValidateFieldCore later drops any warning that
    /// matches this list.
    /// </summary>
    public void IgnoreWarnings(KfiContext kfi_context, IKfiFieldContext field_context)
    {
        if (field_context.State.IgnoredWarnings == null)
        {
            field_context.State.IgnoredWarnings = new List<FieldError>();
        }

        if (field_context.State.ValidationResult?.HasWarnings == true)
        {
            // ToList takes a snapshot, so removing warnings from Errors inside the loop does not
            // break the enumeration.
            foreach (var warning in field_context.State.ValidationResult.Errors.Where(error => error.Level == ErrorLevels.Warning).ToList())
            {
                if (!field_context.State.IgnoredWarnings.Any(w => w.IsEqualTo(warning)))
                {
                    _logger.LogDebug($"Ignoring warning on field #{field_context.Number}: Code={warning.Code}");

                    field_context.State.ValidationResult.Errors.Remove(warning);
                    field_context.State.IgnoredWarnings.Add(warning);
                }
            }
        }

        if (field_context.State.RecognitionWarnings?.Any() == true)
        {
            foreach (var warning in field_context.State.RecognitionWarnings.Where(error => error.Level == ErrorLevels.Warning).ToList())
            {
                if (!field_context.State.IgnoredWarnings.Any(w => w.IsEqualTo(warning)))
                {
                    _logger.LogDebug($"Ignoring warning on field #{field_context.Number}: Code={warning.Code}");

                    field_context.State.IgnoredWarnings.Add(warning);
                }
            }

            field_context.State.RecognitionWarnings.Clear();
        }

        var groups = GroupManager.GroupsWhereFieldIsTheLastMember(kfi_context, field_context.Index);

        foreach (var group_state in groups)
        {
            GroupManager.IgnoreWarnings(group_state, _logger);
        }
    }

    /// <summary>
    /// Clears the errors only when the field has an error and its configuration allows overriding;
    /// otherwise nothing changes.
    /// </summary>
    public static void OverrideValidationErrors(IKfiFieldContext field_context, ILogger logger)
    {
        if (field_context.HasValidationError() && field_context.FieldConfiguration.AllowFieldValidationOverride == true)
        {
            logger.LogInformation($"Overriding validation errors on field #{field_context.Number}");
            field_context.State.ValidationResult.Errors?.Clear();
        }
    }

    /// <summary>
    /// Sets Retain on the field and on its partner, notifying the field view manager only for each
    /// one whose value actually changed.
    /// </summary>
    public static void SetRetainFlag(KfiContext kfi_context, IKfiFieldContext field_context, bool new_value)
    {
        if (new_value != field_context.State.Retain)
        {
            field_context.State.Retain = new_value;
            kfi_context.FieldViewManager.PropertyChanged(field_context.Index, nameof(field_context.State.Retain));
        }

        if (field_context.FieldConfiguration.HasPartnerField == true)
        {
            // PartnerIndex is used here as a zero-based index into Fields.
            var partner_field_context = kfi_context.Fields[field_context.FieldConfiguration.PartnerIndex];
            if (new_value != partner_field_context.State.Retain)
            {
                partner_field_context.State.Retain = new_value;
                kfi_context.FieldViewManager.PropertyChanged(partner_field_context.Index, nameof(partner_field_context.State.Retain));
            }
        }
    }

    /// <summary>
    /// Configuration, session and state are all taken at the same index of the KFI context, so they
    /// describe the same field. user_action is optional and defaults to null.
    /// </summary>
    public static KfiFieldContext CreateFieldContext(KfiContext kfi_context, int field_index, IKfiFieldUserAction user_action = null)
    {
        return new KfiFieldContext
        {
            Index = field_index,
            KfiContext = kfi_context,
            FieldConfiguration = kfi_context.KfiConfiguration.Fields[field_index],
            Session = kfi_context.Session.Fields[field_index],
            State = kfi_context.State.Fields[field_index],
            UserAction = user_action
        };
    }

    #endregion

    #region IKfiProcessingFieldManager members

    /// <summary>
    /// Resolves placeholders in the configured tooltip. The invalidated flag is cleared only after
    /// the tooltip has been set, so a failure is logged and leaves the flag as it was.
    /// </summary>
    public void RefreshTooltipMessage(IKfiFieldContext field_context, FieldValueManager field_value_manager, PlaceholderReplacer placeholder_replacer)
    {
        try
        {
            field_value_manager.SetTooltipMessage(placeholder_replacer.Replace(field_context.FieldConfiguration.TooltipMessage));
            field_context.State.TooltipMessageInvalidated = false;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    #endregion
}
