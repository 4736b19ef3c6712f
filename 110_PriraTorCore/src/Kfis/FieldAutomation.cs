/*
 * Static rules that decide how each field of a KFI context is processed: whether it moves on or
 * submits on its own, whether its value counts as missing, and whether it is finished, ignored or
 * hidden. Ignore and hide decisions go through ProcessActionEvaluator, using a FieldValueProxy
 * built from the context unless the caller passes one in. FinishedWithField chains CanIgnoreField,
 * IsMissingValue and FieldIsHidden. A failed ignore evaluation is logged and the field counts as
 * not ignored, while a hide action that cannot be evaluated forces the field hidden.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Kfis.Managers;
using PriraTor.Kfis;
using PriraTor.Kfis.Contexts;
using PriraTor.Kfis.Managers;
using PriraTor.Kfis.Models;
using PriraTor.Placeholders;

namespace PriraTor.Core.Kfis;

using Microsoft.Extensions.Logging;

internal static class FieldAutomation
{
    /// <summary>
    /// Checks run in a fixed order. The field's own AutoMoveToNextField flag wins first. In
    /// submitted-before-last-field mode every field except the last moves on. Ignoring manual
    /// handling moves every field on. Otherwise only fields before SkipToFieldIndex move on; for
    /// example, SkipToFieldIndex 3 advances indexes 0 to 2.
    /// </summary>
    public static bool FieldAutoMovesToNextField(KfiContext kfi_context, IKfiFieldContext field_context,
        ProcessFieldsOptions process_fields_options, ProcessKfiOptions processing_options)
    {
        if (field_context.FieldConfiguration.AutoMoveToNextField)
        {
            return true;
        }

        if (process_fields_options.Action == ProcessFieldsAction.ProcessUntilIndexExcluding &&
            process_fields_options.SubmittedBeforeLastField)
        {
            return field_context.Index < kfi_context.Fields.Count - 1;
        }

        if (processing_options.ManualFieldHandling == ManualFieldHandling.Ignore)
        {
            return true;
        }

        return field_context.Index < process_fields_options.SkipToFieldIndex;
    }

    /// <summary>
    /// When the current document allows auto-submit, any field submits, except in
    /// submitted-before-last-field mode, where only the last field does. When auto-submit is not
    /// allowed, only the last field submits, and only if manual field handling is Ignore. In all
    /// other cases nothing submits.
    /// </summary>
    public static bool FieldAutoSubmitsDocument(KfiContext kfi_context, IKfiFieldContext field_context,
        ProcessFieldsOptions process_fields_options, ProcessKfiOptions processing_options)
    {
        var last_field_in_kfi = field_context.Index == kfi_context.Fields.Count - 1;

        if (new AutoSubmitAllowedOnCurrentDocumentQuery(field_context, kfi_context.DocumentSummary).Query())
        {
            if (process_fields_options.Action == ProcessFieldsAction.ProcessUntilIndexExcluding &&
                process_fields_options.SubmittedBeforeLastField)
            {
                return last_field_in_kfi;
            }

            return true;
        }

        if (processing_options.ManualFieldHandling == ManualFieldHandling.Ignore)
        {
            return last_field_in_kfi;
        }

        return false;
    }

    public static bool IsMissingValue(IKfiFieldContext field_context)
    {
        return IsMissingValue(field_context.FieldConfiguration, field_context.State, field_context.State.FieldValue);
    }

    /// <summary>
    /// Grid fields count as missing when they have no grid result or an empty one. Other fields
    /// count as missing when their value is null or empty.
    /// </summary>
    public static bool IsMissingValue(KfiFieldConfiguration field, IProcessingFieldState field_state, string field_value)
    {
        if (field.IsGrid)
        {
            return field_state.GridResult?.IsEmpty ?? true;
        }

        // Null values compare as empty strings. With MissValue "N" and HitValue "Y", a value of
        // "X" or "" is missing, while "N" counts as present. If MissValue is null, an empty value
        // equals it and counts as present.
        if (field.RecognitionType == RecognitionTypes.ClassicOmr)
        {
            return (field_value ?? string.Empty) != (field.MissValue ?? string.Empty) &&
                   (field_value ?? string.Empty) != (field.HitValue ?? string.Empty);
        }

        return string.IsNullOrEmpty(field_value);
    }

    /// <summary>
    /// A field is finished when it can be ignored, or when it is processed with no validation error
    /// and either blanks are allowed or it has a value. A field that is unprocessed or has a
    /// validation error is never finished unless it is ignored.
    /// </summary>
    public static bool FinishedWithField(KfiContext kfi_context, IKfiFieldContext field_context, PlaceholderReplacer placeholder_replacer,
        bool allow_blank_value, bool showing_hidden_fields, FieldProcessAs treat_current_field_as, ILogger logger)
    {
        if (CanIgnoreField(kfi_context, field_context, placeholder_replacer, treat_current_field_as, logger))
        {
            return true;
        }

        if (field_context.State.IsProcessed && !field_context.HasValidationError())
        {
            if (allow_blank_value || !IsMissingValue(field_context))
            {
                return true;
            }

            // A processed field with a blank value is still finished when it is hidden and hidden
            // fields are not shown. When hidden fields are shown, a blank keeps the field open.
            if (!showing_hidden_fields)
            {
                return FieldIsHidden(kfi_context, field_context, placeholder_replacer, treat_current_field_as, logger);
            }
        }

        return false;
    }

    public static bool CanIgnoreField(KfiContext kfi_context, IKfiFieldContext field_context, PlaceholderReplacer placeholder_replacer,
        FieldProcessAs treat_current_field_as, ILogger logger, IFieldValueProxy field_value_provider = null)
    {
        if (IgnoreField(kfi_context, field_context, placeholder_replacer, treat_current_field_as, logger, field_value_provider))
        {
            return true;
        }

        if (field_context.FieldConfiguration.IgnoreFieldIfPageIsMissing)
        {
            // A positive ZoneMoveToPageNumber takes precedence over ZonePageNumber. For example,
            // with zone page 2, move-to page 3 and 2 input pages, 3 > 2, so the field is ignored.
            var field_page = field_context.FieldConfiguration.ZoneMoveToPageNumber > 0
                ? field_context.FieldConfiguration.ZoneMoveToPageNumber
                : field_context.FieldConfiguration.ZonePageNumber;

            if (field_page > kfi_context.DocumentSummary.InputPageCount)
            {
                return true;
            }
        }

        return false;
    }

    public static bool IgnoreField(KfiContext kfi_context, IKfiFieldContext field_context, PlaceholderReplacer placeholder_replacer,
        FieldProcessAs treat_current_field_as, ILogger logger, IFieldValueProxy field_value_provider = null)
    {
        try
        {
            var action_evaluator = new ProcessActionEvaluator(kfi_context.KfiConfiguration, field_context.FieldConfiguration, logger);
            // Reusing a proxy the caller passed in lets the recorded skip flags build up across
            // calls on the same proxy.
            field_value_provider = field_value_provider ?? new FieldValueProxy(kfi_context);
            var result = action_evaluator.TryEvaluate(
                FieldProcessActionTypes.Ignore,
                field_value_provider,
                placeholder_replacer,
                treat_current_field_as);
            
            // Only a completed evaluation records the skip flag. Results that are waiting or
            // failed leave the proxy unchanged and fall through to false.
            if (result.EvaluationState == ProcessActionEvaluator.EvaluationState.Evaluated)
            {
                field_value_provider.SetWasFieldSkipped(field_context.Index, result.ActionResult);
                return result.ActionResult;
            }
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
        }

        return false;
    }

    /// <summary>
    /// Evaluates the ignore action as if the field itself were finished, and returns the
    /// evaluator's self-ignore flag rather than ActionResult. Unlike IgnoreField, exceptions are
    /// not caught here.
    /// </summary>
    public static bool FieldIgnoresItself(IKfiContext kfi_context, IKfiFieldContext field_context,
        PlaceholderReplacer placeholder_replacer, ILogger logger, IFieldValueProxy field_values = null)
    {
        field_values = field_values ?? new FieldValueProxy(kfi_context);
        var result = new ProcessActionEvaluator(kfi_context.KfiConfiguration, field_context.FieldConfiguration, logger).TryEvaluate(
            FieldProcessActionTypes.Ignore,
            field_values,
            placeholder_replacer,
            FieldProcessAs.ItselfFinished);
        
        return result.FieldIgnoresIteslf;
    }

    /// <summary>
    /// HideFieldFromOperator always hides. Otherwise a configured hide action decides. A field with
    /// no hide action stays visible.
    /// </summary>
    public static bool FieldIsHidden(IKfiContext kfi_context, IKfiFieldContext field_context, PlaceholderReplacer placeholder_replacer,
        FieldProcessAs treat_current_field_as, ILogger logger)
    {
        if (field_context.FieldConfiguration.HideFieldFromOperator)
        {
            return true;
        }

        if (FieldHasHideAction(kfi_context.KfiConfiguration, field_context.FieldConfiguration, logger))
        {
            var evaluator = new ProcessActionEvaluator(kfi_context.KfiConfiguration, field_context.FieldConfiguration, logger);
            var field_value_proxy = new FieldValueProxy(kfi_context);
            var result = evaluator.TryEvaluate(
                FieldProcessActionTypes.Hide,
                field_value_proxy,
                placeholder_replacer,
                treat_current_field_as);

            if (result.EvaluationState == ProcessActionEvaluator.EvaluationState.Evaluated)
            {
                return result.ActionResult;
            }

            // Any state other than Evaluated that is not waiting for other fields is reported as
            // an evaluation exception. Either way the field is forced hidden.
            var reason = result.EvaluationState == ProcessActionEvaluator.EvaluationState.WaitingForOtherFields
                ? "as one or more of its fields are not initialised"
                : "due to an evaluation exception";

            // Index is zero-based, so the log shows a one-based field number.
            logger.LogDebug("Forcing field #{num} to be hidden {reason}", field_context.Index + 1, reason);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Re-evaluates only when VisibleInvalidated is set, and leaves that flag as it is.
    /// RefreshVisiblity recomputes visibility unconditionally and clears the flag.
    /// </summary>
    public static void UpdateVisibility(IKfiContext kfi_context, IKfiFieldContext field_context, FieldValueManager field_value_manager,
        PlaceholderReplacer placeholder_replacer, ILogger logger)
    {
        if (field_context.State.VisibleInvalidated)
        {
            var is_hidden = FieldIsHidden(kfi_context, field_context, placeholder_replacer, FieldProcessAs.Current, logger);
            field_value_manager.SetVisible(!is_hidden);
        }
    }

    public static void RefreshVisiblity(IKfiContext kfi_context, IKfiFieldContext field_context, FieldValueManager field_value_manager,
        PlaceholderReplacer placeholder_replacer, ILogger logger)
    {
        var is_hidden = FieldIsHidden(kfi_context, field_context, placeholder_replacer, FieldProcessAs.Current, logger);
        field_value_manager.SetVisible(!is_hidden);
        field_context.State.VisibleInvalidated = false;
    }

    /// <summary>
    /// Reports whether the evaluator can evaluate an ignore action for this field, without
    /// evaluating it. FieldHasHideAction does the same for hide.
    /// </summary>
    public static bool FieldHasIgnoreAction(KfiConfiguration kfi, KfiFieldConfiguration field, ILogger logger)
    {
        return new ProcessActionEvaluator(kfi, field, logger).CanEvaluate(FieldProcessActionTypes.Ignore);
    }

    public static bool FieldHasHideAction(KfiConfiguration kfi, KfiFieldConfiguration field, ILogger logger)
    {
        return new ProcessActionEvaluator(kfi, field, logger).CanEvaluate(FieldProcessActionTypes.Hide);
    }

    /// <summary>
    /// Checks only for a null or empty value on a ClassicOmr field. Unlike IsMissingValue, it
    /// ignores the configured miss and hit values.
    /// </summary>
    public static bool FieldIsEmptyOmr(KfiFieldContext field_context)
    {
        return field_context.FieldConfiguration.RecognitionType == RecognitionTypes.ClassicOmr &&
               string.IsNullOrEmpty(field_context.State.FieldValue);
    }

    /// <summary>
    /// Applies to a processed field with an ignore action, outside discovery recognition. If any
    /// field referenced by that action supports a miss value and the field cannot be ignored now,
    /// the field is marked unprocessed so it is visited again. Returns false only when an exception
    /// was logged.
    /// </summary>
    public static  bool RecheckIgnoreStatus(KfiContext kfi_context, KfiFieldContext field_context,
                                            PlaceholderReplacer placeholder_replacer, bool discovery_recognition, ILogger logger)
    {
        try
        {
            if (FieldHasIgnoreAction(kfi_context.KfiConfiguration, field_context.FieldConfiguration, logger) &&
                field_context.State.IsProcessed && !discovery_recognition)
            {
                var referenced_fields = new ProcessActionEvaluator(kfi_context.KfiConfiguration, field_context.FieldConfiguration, logger)
                                        .FieldReferences(FieldProcessActionTypes.Ignore);
                var contains_miss_hit = false;
                foreach (var item in referenced_fields)
                {
                    // Field references are used as indexes into kfi_context.Fields. The loop stops
                    // at the first referenced field that supports a miss value.
                    if (kfi_context.Fields[item].FieldConfiguration.SupportsMissValue)
                    {
                        contains_miss_hit = true;
                        break;
                    }
                }

                if (contains_miss_hit && !FieldAutomation.CanIgnoreField(kfi_context, field_context, placeholder_replacer, FieldProcessAs.Current, logger))
                {
                    field_context.State.IsProcessed = false;
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
            return false;
        }
    }
}
