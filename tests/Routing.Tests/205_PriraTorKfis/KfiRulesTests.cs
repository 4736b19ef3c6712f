/*
 * Exercises ProcessActionEvaluator and the database search helpers. Evaluate builds a KFI with two
 * plain fields and a third field whose actions read them, then asks whether IgnoreField applies,
 * reading values through the FieldValues stub. The search tests drive DbSearchConditionBuilder
 * with a builder that quotes names in brackets, and also check the DbDataType family tests.
 */
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Configuration.Models;
using PriraTor.Connectors.Sdk.Client.Actions.DataSource;
using PriraTor.Kfis;
using PriraTor.Kfis.Data;
using PriraTor.Placeholders;

namespace Routing.Tests.Kfis;

public class ProcessActionEvaluatorTests
{
    /// <summary>
    /// Returns values by field index and reports fields listed in Unprocessed as not yet processed.
    /// Skip tracking is ignored.
    /// </summary>
    private sealed class FieldValues(params string[] values) : IFieldValueProxy
    {
        public HashSet<int> Unprocessed { get; } = [];
        public string FieldValue(int field_index) => values[field_index];
        public bool IsFieldProcessed(int field_index) => !Unprocessed.Contains(field_index);
        public bool WasFieldSkipped(int field_index) => false;
        public void SetWasFieldSkipped(int field_index, bool was_skipped) { }
    }

    /// <summary>
    /// An action joins the one before it with OR unless told otherwise, and compares against empty
    /// text by default.
    /// </summary>
    private static FieldProcessActionConfiguration Action(FieldActionTypes type, int left_field, ProcessActionComparisons comparison, string right = "",
        ProcessActionLogicalOperators logical_operator = ProcessActionLogicalOperators.OR)
        => new() { ActionType = type, LeftSourceIndex = left_field, ComparisonType = comparison, RightStaticValue = right, LogicalOperator = logical_operator };

    private static ProcessActionEvaluator.EvaluationResult Evaluate(FieldValues values, params FieldProcessActionConfiguration[] actions)
    {
        var kfi = new KfiConfiguration();
        kfi.Fields.Add(new KfiFieldConfiguration { Index = 0 });
        kfi.Fields.Add(new KfiFieldConfiguration { Index = 1 });
        var field = new KfiFieldConfiguration { Index = 2, EnableConditionalProcessing = true, ProcessActions = actions.ToList() };
        kfi.Fields.Add(field);

        return new ProcessActionEvaluator(kfi, field, NullLogger.Instance)
            .TryEvaluate(FieldProcessActionTypes.IgnoreField, values, new PlaceholderReplacer(NullLogger.Instance), FieldProcessAs.ActualState);
    }

    [Theory]
    [InlineData(FieldActionTypes.ProcessActionType, "VOID", true)]
    [InlineData(FieldActionTypes.ProcessActionType, "PAID", false)]
    [InlineData(FieldActionTypes.NotRequiredField, "VOID", false)]
    [InlineData(FieldActionTypes.NotRequiredField, "PAID", true)]
    public void Not_required_actions_invert_the_condition(FieldActionTypes type, string status, bool result)
    {
        // "VOID" matches "void", so the comparison ignores case. NotRequiredField flips the
        // result: true for PAID, false for VOID.
        var evaluation = Evaluate(new FieldValues(status, ""), Action(type, 0, ProcessActionComparisons.IsEqual, "void"));

        Assert.Equal(ProcessActionEvaluator.EvaluationState.Success, evaluation.EvaluationState);
        Assert.Equal(result, evaluation.ActionResult);
    }

    [Fact]
    public void A_condition_saved_under_the_editors_state_name_is_evaluated()
    {
        // The desktop's process-action editor stores ValueEquals; the evaluator reads the same state as IsEqual.
        var evaluation = Evaluate(new FieldValues("VOID", ""), Action(FieldActionTypes.ProcessActionType, 0, ProcessActionComparisons.ValueEquals, "void"));

        Assert.Equal(ProcessActionEvaluator.EvaluationState.Success, evaluation.EvaluationState);
        Assert.True(evaluation.ActionResult);
    }

    [Theory]
    [InlineData("INV-1", "", false)]
    [InlineData("INV-1", "x", true)]
    [InlineData("CR-1", "", true)]
    public void And_binds_before_or(string number, string reference, bool result)
    {
        // The second action's AND joins it to the first. For INV-1 with a blank reference: true
        // AND false gives false, and the CR test is false, so the result is false. With "x": true
        // AND true gives true. For CR-1, the last action alone gives true.
        var evaluation = Evaluate(new FieldValues(number, reference),
            Action(FieldActionTypes.ProcessActionType, 0, ProcessActionComparisons.Starts, "INV"),
            Action(FieldActionTypes.ProcessActionType, 1, ProcessActionComparisons.IsNotBlank, logical_operator: ProcessActionLogicalOperators.AND),
            Action(FieldActionTypes.ProcessActionType, 0, ProcessActionComparisons.Starts, "CR"));

        Assert.Equal(result, evaluation.ActionResult);
    }

    [Fact]
    public void A_condition_on_an_unprocessed_field_cannot_be_decided()
    {
        var values = new FieldValues("VOID", "");
        values.Unprocessed.Add(0);

        // The condition reads field 0 while field 0 is unprocessed, so the evaluation state is
        // FailureMissingReference and the result is false.
        var evaluation = Evaluate(values, Action(FieldActionTypes.ProcessActionType, 0, ProcessActionComparisons.IsEqual, "VOID"));

        Assert.Equal(ProcessActionEvaluator.EvaluationState.FailureMissingReference, evaluation.EvaluationState);
        Assert.False(evaluation.ActionResult);
    }
}

public class DbSearchRulesTests
{
    private sealed class BracketQuoting : ISearchQueryBuilder
    {
        public string QuoteTableName(string table_name) => $"[{table_name}]";
        public string QuoteColumnName(string column_name) => $"[{column_name}]";
        public RowLimitingKeywords RowLimitingKeyword => default;
    }

    /// <summary>
    /// "#" is the date delimiter. The date test passes an empty one instead.
    /// </summary>
    private static string Condition(string column, DbDataTypes type, string op, string value, DbCaseTypes case_type = DbCaseTypes.NOCHANGE)
        => new DbSearchConditionBuilder().CreateCondition(new BracketQuoting(), column, type, op, value, case_type, "#");

    [Fact]
    public void Text_conditions_turn_wildcards_into_like_patterns_and_quote_values()
    {
        // The apostrophe is doubled inside the quotes and begins-with appends %. Contains wraps
        // the value in % and turns * into %.
        Assert.Equal("[Name] Like 'O''Brien%'", Condition("Name", DbDataTypes.VarChar, DbSearchOperators.OPERATOR_BEGINS_WITH, "O'Brien"));
        Assert.Equal("[Name] Like '%a%b%'", Condition("Name", DbDataTypes.OdbcText, DbSearchOperators.OPERATOR_CONTAINS, "a*b"));
    }

    [Fact]
    public void Case_types_change_the_value_and_only_the_user_types_change_the_column()
    {
        // UPPER upper-cases both the column and the value. alllower lowers only the value.
        Assert.Equal("[NAME] = 'SMITH'", Condition("Name", DbDataTypes.Char, DbSearchOperators.OPERATOR_EQUAL, "Smith", DbCaseTypes.UPPER));
        Assert.Equal("[Name] = 'smith'", Condition("Name", DbDataTypes.Char, DbSearchOperators.OPERATOR_EQUAL, "Smith", DbCaseTypes.alllower));
    }

    [Fact]
    public void Numbers_go_in_unquoted_and_between_takes_two_values()
    {
        // Money values go in unquoted, and "1.5 and 20" is split into Between … And. An Integer
        // column given a non-numeric value gets it quoted as text.
        Assert.Equal("[Total] Between 1.5 And 20", Condition("Total", DbDataTypes.Money, DbSearchOperators.OPERATOR_BETWEEN, "1.5 and 20"));
        Assert.Equal("[Qty] = 'ten'", Condition("Qty", DbDataTypes.Integer, DbSearchOperators.OPERATOR_EQUAL, "ten"));
    }

    [Fact]
    public void Dates_are_quoted_when_no_date_delimiter_is_set()
    {
        Assert.Equal("[Due] = '2024-01-31'",
            new DbSearchConditionBuilder().CreateCondition(new BracketQuoting(), "Due", DbDataTypes.DateTime, DbSearchOperators.OPERATOR_EQUAL, "2024-01-31", DbCaseTypes.NOCHANGE, ""));
    }

    [Theory]
    [InlineData(DbDataTypes.Byte, true, true, false)]
    [InlineData(DbDataTypes.UpperLongInt, true, false, false)]
    [InlineData(DbDataTypes.DateTime, false, false, true)]
    public void Database_types_fall_into_families(DbDataTypes type, bool integer, bool positive, bool date)
    {
        // Byte counts as integer and positive, UpperLongInt as integer but not positive, and
        // DateTime only as a date.
        Assert.Equal(integer, DbDataType.IsIntegerDBType(type));
        Assert.Equal(positive, DbDataType.IsPositiveIntegerDBType(type));
        Assert.Equal(date, DbDataType.IsDateDBType(type));
    }
}
