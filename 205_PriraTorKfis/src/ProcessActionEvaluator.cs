/*
 * Decides whether a field's or OMR group's configured process actions currently apply, reading
 * other fields' values through IFieldValueProxy. The public TryEvaluate keeps the actions of the
 * requested type and splits them into groups, where AND joins an action to the one before and any
 * other operator starts a new group. The result is true when every condition in some group holds.
 * Each condition first checks that the fields it reads are processed or skipped, then compares
 * strings case-insensitively after placeholder replacement. FieldReferences exposes the same
 * reference lists so callers can see which fields an action depends on.
 */
using PriraTor.Configuration.Models;
using PriraTor.Placeholders;
using PriraTor.Kfis.Placeholders;
using Microsoft.Extensions.Logging;

namespace PriraTor.Kfis;

public class ProcessActionEvaluator
{
    /// <summary>
    /// -1 when built for an OMR group, which turns off the check for conditions that read the
    /// evaluator's own field.
    /// </summary>
    private readonly int _fieldIndex = -1;
    private readonly ILogger _logger;
    private readonly KfiConfiguration _kfi;

    /// <summary>
    /// Actions load only when conditional processing is enabled and a list exists. Otherwise the
    /// list is empty, so CanEvaluate returns false and TryEvaluate reports Success with a false
    /// result.
    /// </summary>
    public ProcessActionEvaluator(KfiConfiguration kfi, KfiFieldConfiguration field, ILogger logger)
    {
        _fieldIndex = field.Index;
        _kfi = kfi;
        _logger = logger;

        if (field.EnableConditionalProcessing && field.ProcessActions is not null)
        {
            ProcessActions = Map(field.ProcessActions);
        }
        else
        {
            ProcessActions = [];
        }
    }

    /// <summary>
    /// Group actions are mapped with no enable flag, and the field index stays -1, so no condition
    /// counts as reading its own field.
    /// </summary>
    public ProcessActionEvaluator(KfiConfiguration kfi, KfiOmrGroupConfiguration group, ILogger logger)
    {
        _fieldIndex = -1;
        _kfi = kfi;
        _logger = logger;

        ProcessActions = Map(group.ProcessActions);
    }

    /// <summary>
    /// Pairs each action with its zero-based position in the list; log messages show it as
    /// #position+1, so the third action logs as #3.
    /// </summary>
    private static IList<FieldProcessActionWithIndex> Map(IEnumerable<FieldProcessActionConfiguration> collection)
    {
        return collection.Select((a, index) => new FieldProcessActionWithIndex(index, a)).ToArray();
    }

    private IList<FieldProcessActionWithIndex> ProcessActions { get; }

    /// <summary>
    /// The default action type matches every action whose type is not None. HideField matches only
    /// RequiredFieldHideField actions, and any other requested type matches nothing.
    /// </summary>
    private static bool IsActionType(FieldProcessActionConfiguration process_action, FieldProcessActionTypes action_type)
    {
        return action_type switch
        {
            FieldProcessActionTypes.HideField => process_action.ActionType == FieldActionTypes.RequiredFieldHideField,
            _ when action_type == default => process_action.ActionType != FieldActionTypes.None,
            _ => false
        };
    }

    public bool CanEvaluate(FieldProcessActionTypes action_type)
    {
        return ProcessActions.Any(process_action => IsActionType(process_action, action_type));
    }

    public bool ReferencesField(int field_index, FieldProcessActionTypes action_type)
    {
        return FieldReferences(action_type).Contains(field_index);
    }

    /// <summary>
    /// Collects the distinct field indexes read by the matching actions; for example, actions
    /// reading fields 2 and 5, plus another reading 2, yield 2 and 5.
    /// </summary>
    public IEnumerable<int> FieldReferences(FieldProcessActionTypes action_type)
    {
        return ProcessActions
            .Where(process_action => IsActionType(process_action, action_type))
            .SelectMany(process_action => FieldReferences(process_action))
            .Distinct();
    }

    /// <summary>
    /// A side with a source index below zero holds static text, so the fields it names through
    /// placeholders are the references; otherwise the index itself is the reference. The right side
    /// is skipped for blank checks, which have no right operand.
    /// </summary>
    private static IEnumerable<int> FieldReferences(IFieldCondition action)
    {
        var references = new List<int>();

        if (action.LeftSourceIndex < 0)
        {
            references.AddRange(KfiPlaceholders.ExtractFieldReferences(action.LeftStaticValue));
        }
        else
        {
            references.Add(action.LeftSourceIndex);
        }

        if (!IsUnaryCondition(action))
        {
            if (action.RightSourceIndex < 0)
            {
                references.AddRange(KfiPlaceholders.ExtractFieldReferences(action.RightStaticValue));
            }
            else
            {
                references.Add(action.RightSourceIndex);
            }
        }

        return references.Distinct();
    }

    private static bool IsUnaryCondition(IFieldCondition action)
    {
        return IsUnaryCondition(action.ComparisonType);
    }

    /// <summary>
    /// Only IsBlank and IsNotBlank are unary; they compare the left value with the field's blank
    /// value instead of with a right operand.
    /// </summary>
    public static bool IsUnaryCondition(ProcessActionComparisons comparison_type)
    {
        return IsBlankOrNotBlankComparison(comparison_type);
    }

    private static bool IsBlankOrNotBlankComparison(ProcessActionComparisons comparison_type)
    {
        return comparison_type == ProcessActionComparisons.IsBlank || comparison_type == ProcessActionComparisons.IsNotBlank;
    }

    /// <summary>
    /// A Success result with a true ActionResult means the action applies. When no action matches
    /// the type, the result is Success and false, and any exception is logged and reported as
    /// FailureUnknownReason.
    /// </summary>
    public EvaluationResult TryEvaluate(FieldProcessActionTypes action_type, IFieldValueProxy field_values, PlaceholderReplacer placeholder_replacer, FieldProcessAs treat_current_field_as)
    {
        var evaluation = new EvaluationResult();

        try
        {
            var actions_to_evaluate = ProcessActions.Where(action => IsActionType(action, action_type)).ToArray();

            if (actions_to_evaluate.Any())
            {
                // Setting the first hide-field action's operator to OR makes it open a new group
                // in GroupByLogicalOperatorPrecedence, instead of being ANDed onto the conditions
                // before it.
                if (actions_to_evaluate.Any(action => action.ActionType == FieldActionTypes.RequiredFieldHideField))
                {
                    // Want to base the hide field action off of the ANY conditions that only hide the field, not the HIDE OTHER FIELD action
                    actions_to_evaluate.First(action => action.ActionType == FieldActionTypes.RequiredFieldHideField).LogicalOperator = ProcessActionLogicalOperators.OR;
                }

                evaluation = EvaluateAnyGroupTrue(actions_to_evaluate, field_values, placeholder_replacer, treat_current_field_as);

                if (evaluation.EvaluationState != EvaluationState.Success)
                {
                    return evaluation;
                }

                // The first matching action's type sets the meaning. For NotRequiredField, a true
                // condition means the field is not required, so true is inverted to false.
                if (actions_to_evaluate.First().ActionType == FieldActionTypes.NotRequiredField)
                {
                    evaluation.ActionResult = !evaluation.ActionResult;
                }
            }
            else
            {
                evaluation.EvaluationState = EvaluationState.Success;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
            evaluation.EvaluationState = EvaluationState.FailureUnknownReason;
        }

        return evaluation;
    }

    /// <summary>
    /// Returns the first group that succeeds with true; if no group does, it returns the result of
    /// the last group evaluated.
    /// </summary>
    private EvaluationResult EvaluateAnyGroupTrue(IReadOnlyList<FieldProcessActionWithIndex> actions_to_evaluate, IFieldValueProxy field_values, PlaceholderReplacer placeholder_replacer, FieldProcessAs treat_current_field_as)
    {
        try
        {
            if (!actions_to_evaluate.Any())
            {
                return new EvaluationResult
                {
                    EvaluationState = EvaluationState.Success
                };
            }

            var grouped = GroupByLogicalOperatorPrecedence(actions_to_evaluate);

            // Not null on return, since the list is non-empty and grouping yields at least one
            // group.
            EvaluationResult? last_evaluation_result = null;

            foreach (var condition_group in grouped)
            {
                var result = EvaluateAllConditionsTrue(condition_group, field_values, placeholder_replacer, treat_current_field_as);

                if (result.EvaluationState == EvaluationState.Success && result.ActionResult)
                {
                    return result;
                }

                last_evaluation_result = result;
            }

            return last_evaluation_result;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
            return new EvaluationResult
            {
                EvaluationState = EvaluationState.FailureUnknownReason
            };
        }
    }

    /// <summary>
    /// Walks the actions once: each action opens a group, and the following actions whose operator
    /// is AND join it until a non-AND action opens the next group. For operators [any, AND, OR,
    /// AND, OR] the groups are {0,1}, {2,3} and {4}. The first action's own operator is never
    /// checked.
    /// </summary>
    private IList<IList<IFieldCondition>> GroupByLogicalOperatorPrecedence(IEnumerable<FieldProcessActionWithIndex> collection)
    {
        using var enumerator = collection.GetEnumerator();

        if (!enumerator.MoveNext())
        {
            return [];
        }

        var grouped = new List<IList<IFieldCondition>>();
        var more = true;

        while (more)
        {
            var current_grouping = new List<IFieldCondition>();

            current_grouping.Add(enumerator.Current);
            grouped.Add(current_grouping);

            // Assigning to more here also ends the outer loop once the enumerator runs out.
            while ((more = enumerator.MoveNext()) && enumerator.Current.LogicalOperator == ProcessActionLogicalOperators.AND)
            {
                current_grouping.Add(enumerator.Current);
            }
        }

        return grouped;
    }

    /// <summary>
    /// Stops at the first failed or false condition and returns that result; if all hold, the last
    /// condition's Success-and-true result is returned.
    /// </summary>
    private EvaluationResult EvaluateAllConditionsTrue(IEnumerable<IFieldCondition> conditions, IFieldValueProxy field_values, PlaceholderReplacer placeholder_replacer, FieldProcessAs treat_current_field_as)
    {
        var result = new EvaluationResult();

        foreach (var condition in conditions)
        {
            result = TryEvaluate(condition, field_values, placeholder_replacer, treat_current_field_as);

            if (result.EvaluationState != EvaluationState.Success)
            {
                break;
            }

            if (result.ActionResult == false)
            {
                break;
            }
        }

        return result;
    }

    private EvaluationResult TryEvaluate(IFieldCondition condition, IFieldValueProxy field_values, PlaceholderReplacer placeholder_replacer, FieldProcessAs treat_current_field_as)
    {
        var evaluation = new EvaluationResult();
        var field_references = FieldReferences(condition);

        // True only for a field evaluator whose condition reads its own field.
        evaluation.FieldIgnoresIteslf = _fieldIndex > -1 && field_references.Any(field_index => field_index == _fieldIndex);

        // While the current field has no value yet, a condition on that field cannot be decided.
        if (treat_current_field_as == FieldProcessAs.Unprocessed && evaluation.FieldIgnoresIteslf)
        {
            _logger.LogDebug($"Cannot evaluate action #{condition.Index + 1}, as field ignores itself");
            evaluation.EvaluationState = EvaluationState.FailureMissingReference;
            return evaluation;
        }

        // When the current field counts as processed, its own index is left out of this check.
        // Every other reference must be processed or skipped before the comparison runs.
        if ((treat_current_field_as == FieldProcessAs.Processed && evaluation.FieldIgnoresIteslf ? field_references.Where(field_index => field_index != _fieldIndex) : field_references).Any(field_index => !field_values.IsFieldProcessed(field_index) && !field_values.WasFieldSkipped(field_index)))
        {
            _logger.LogDebug($"Cannot evaluate action #{condition.Index + 1}, one or more referenced fields are not processed");
            evaluation.EvaluationState = EvaluationState.FailureMissingReference;
            return evaluation;
        }

        try
        {
            evaluation.ActionResult = IsUnaryCondition(condition)
                ? EvaluateUnaryCondition(condition, field_values, placeholder_replacer)
                : EvaluateCondition(condition, field_values, placeholder_replacer);

            evaluation.EvaluationState = EvaluationState.Success;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
            evaluation.EvaluationState = EvaluationState.FailureUnknownReason;
        }

        return evaluation;
    }

    private bool EvaluateUnaryCondition(IFieldCondition condition, IFieldValueProxy field_values, PlaceholderReplacer placeholder_replacer)
    {
        // Blank defaults to the empty string. A left operand from a field with SupportsMissValue
        // uses that field's BlankValue instead, so with BlankValue '?' a value of '?' counts as
        // blank.
        var blank_value = string.Empty;

        if (IsBlankOrNotBlankComparison(condition.ComparisonType) && condition.LeftSourceIndex > -1)
        {
            var field_config = _kfi.Fields[condition.LeftSourceIndex];
            if (field_config.SupportsMissValue)
            {
                blank_value = field_config.BlankValue;
            }
        }

        var left = GetFieldOrStaticValue(condition.LeftSourceIndex, condition.LeftStaticValue, field_values, placeholder_replacer);

        _logger.LogTrace($"Evaluating field process action: LeftValue='{left}' Condition='{condition.ComparisonType}' BlankValue='{blank_value}'");

        return condition.ComparisonType switch
        {
            ProcessActionComparisons.IsBlank => string.Equals(left, blank_value, StringComparison.CurrentCultureIgnoreCase),
            ProcessActionComparisons.IsNotBlank => !string.Equals(left, blank_value, StringComparison.CurrentCultureIgnoreCase),
            _ => false
        };
    }

    private bool EvaluateCondition(IFieldCondition condition, IFieldValueProxy field_values, PlaceholderReplacer placeholder_replacer)
    {
        var left = GetFieldOrStaticValue(condition.LeftSourceIndex, condition.LeftStaticValue, field_values, placeholder_replacer);
        var right = GetFieldOrStaticValue(condition.RightSourceIndex, condition.RightStaticValue, field_values, placeholder_replacer);

        _logger.LogTrace($"Evaluating field process action: LeftValue='{left}' Condition='{condition.ComparisonType}' RightValue='{right}'");

        // Both sides are non-null after GetFieldOrStaticValue. An empty right side makes Starts,
        // Ends and Contains true for any left value; for example, 'ABC' starts with ''.
        return condition.ComparisonType switch
        {
            ProcessActionComparisons.IsEqual => string.Equals(left, right, StringComparison.CurrentCultureIgnoreCase),
            ProcessActionComparisons.IsNotEqual => !string.Equals(left, right, StringComparison.CurrentCultureIgnoreCase),
            ProcessActionComparisons.Starts => left.StartsWith(right, StringComparison.CurrentCultureIgnoreCase),
            ProcessActionComparisons.Ends => left.EndsWith(right, StringComparison.CurrentCultureIgnoreCase),
            ProcessActionComparisons.Contains => left.Contains(right, StringComparison.CurrentCultureIgnoreCase),
            _ => false
        };
    }

    /// <summary>
    /// A negative index selects the static text with its placeholders replaced; otherwise the
    /// field's current value is read. Null from either source becomes the empty string.
    /// </summary>
    private static string GetFieldOrStaticValue(int source_index, string static_value, IFieldValueProxy field_values, PlaceholderReplacer placeholder_replacer)
    {
        if (source_index < 0)
        {
            return placeholder_replacer.Replace(static_value) ?? string.Empty;
        }

        return field_values.FieldValue(source_index) ?? string.Empty;
    }

    /// <summary>
    /// Holds one evaluation's outcome; FieldIgnoresIteslf records whether the condition read the
    /// evaluator's own field.
    /// </summary>
    public class EvaluationResult
    {
        private bool _actionResult;

        public bool ActionResult
        {
            // Reads true only together with Success, so a value stored before a failure is not
            // reported.
            get => _actionResult && EvaluationState == EvaluationState.Success;
            set => _actionResult = value;
        }

        public EvaluationState EvaluationState { get; set; }

        public bool FieldIgnoresIteslf { get; set; }
    }

    public enum EvaluationState
    {
        None,
        Success,
        FailureUnknownReason,
        FailureMissingReference,
        // Members Core uses (added for the build).
        Evaluated,
        WaitingForOtherFields,
    }
}
