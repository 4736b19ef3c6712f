/*
 * Checks a field value against one or more comparison values with a single operator (=, <>, >, >=,
 * <, <=), failing on the first comparison value that does not hold. Each comparison value may hold
 * placeholders, which are shortened and then replaced through the context before comparing; the
 * placeholder kind also sets the wording of the failure message. Dates, numbers or text are
 * compared depending on the field's type and the operator, and ValidateValue swaps in the
 * configured failure message when one is set. No state is kept between calls.
 */
using System;
using System.Text.RegularExpressions;
using PriraTor.Abstractions;
using PriraTor.Core.Kfis.InputTextFormatting;
using PriraTor.Core.Primitives;
using PriraTor.Kfis;
using PriraTor.Kfis.InputTextValidation;
using Microsoft.Extensions.Logging;
using FluentResults;

namespace PriraTor.Core.Kfis.InputTextValidation
{
    public class ValueComparisonValidator : IInputTextValidator
    {
        public string Name
        {
            get { return "ValueComparison"; }
        }

        private readonly ILogger _logger;

        /// <summary>
        /// Matched as an exact string; an operator outside the six handled ones never fails a
        /// comparison, though for non-date fields both values must still parse as numbers.
        /// </summary>
        public string ComparisonOperator { get; }
        public string[] ComparisonValues { get; }
        public string FailureMessage { get; }

        public ValueComparisonValidator(string comparison_operator,
            string comparison_text, string failure_message, ILogger logger)
        {
            ComparisonOperator = comparison_operator;
            // Split on ';' with no trimming, so every item, including empty ones, is compared.
            // Example: 'A;B' gives two items that must both hold, and a null text gives one empty
            // item.
            ComparisonValues = (comparison_text ?? string.Empty).Split(';');
            FailureMessage = failure_message;
            _logger = logger;
        }

        public IInputTextValidatorState? CreateInitialState()
        {
            return null;
        }

        public InputTextValidationResult ValidateValue(string? input_text,
            IInputTextValidatorState? state,
            IInputTextValidationContext context)
        {
            InputTextValidationResult result =
                ValueMatchesComparison(input_text, context);
            // The configured FailureMessage, after placeholder replacement, replaces whatever
            // message the comparison produced, including parse and exception messages.
            if (!result.IsValid)
            {
                if (!string.IsNullOrEmpty(FailureMessage))
                {
                    result.ErrorMessage =
                        context.PlaceholderReplacer.Replace(FailureMessage);
                }
            }
            return result;
        }

        private InputTextValidationResult ValueMatchesComparison(
            string? value,
            IInputTextValidationContext context)
        {
            try
            {
                // The items act as an AND: the first failing item returns at once, and success
                // needs every item to pass.
                foreach (string comparison_item in ComparisonValues)
                {
                    string comparator = comparison_item;

                    // don't want to convert clip_names so
                    // create a new variable here that can have the clip names converted
                    string field_value =
                        context.ConvertPlaceholderNamesToShortFormat(
                            comparison_item, _logger);

                    // The text before replacement is kept so the regex checks below still see the
                    // placeholder markers rather than their replaced values.
                    string field_value_no_replacement = field_value;

                    field_value = context.PlaceholderReplacer.Replace(
                        field_value);

                    // These checks run in order, so a later match overrides the description.
                    // System and field descriptions use the original item with the angle brackets
                    // removed, while a calculated placeholder is described by its computed value;
                    // an item with no placeholder describes itself.
                    if (Regex.IsMatch(field_value_no_replacement, "<<S[^>]+>>",
                        RegexOptions.IgnoreCase))
                    {
                        comparator = "the value in system placeholder " +
                            comparison_item.Replace("<<", string.Empty)
                                .Replace(">>", string.Empty);
                    }
                    
                    if (Regex.IsMatch(field_value_no_replacement, "<<F[^>]+>>",
                        RegexOptions.IgnoreCase))
                    {
                        comparator = "the value in field " +
                            comparison_item.Replace("<<", string.Empty)
                                .Replace(">>", string.Empty);
                    }
                    
                    if (Regex.IsMatch(field_value_no_replacement, "<<=[^>]+>>",
                        RegexOptions.IgnoreCase))
                    {
                        comparator = "the calculated value " + field_value;
                    }

                    // Do double parse
                    DateTime panel_date = new DateTime();
                    DateTime comparison_date = new DateTime();
                    double panel_num = 0;
                    double comparison_num = 0;

                    // Date fields parse the input with the field's format and the comparison value
                    // with the variable date format, both with the field's date mask; if either
                    // fails, validation ends with a message naming the side that is not a date.
                    if (context.Field.IsDate)
                    {
                        Result<DateTime> parsed_value =
                            DateTextFormatter.ExtractDateValue(value,
                                context.Field.Format,
                                context.Field.DateMask ?? string.Empty, _logger);
                        if (parsed_value.IsFailed)
                        {
                            return InputTextValidationResult.Failure(
                                "Validation Failed. Field Value is not a date",
                                ValidationErrorCodes.ValueInvalid);
                        }

                        Result<DateTime> comparison_value = 
                            DateTextFormatter.ExtractDateValue(
                                field_value,
                                FieldDateTimeFormatter.VARIABLE_DATE_NAME,
                                context.Field.DateMask ?? string.Empty, _logger);
                        if (comparison_value.IsFailed)
                        {
                            return InputTextValidationResult.Failure(
                                "Validation Failed. Comparison Value is not a date",
                                ValidationErrorCodes.ValueInvalid);
                        }

                        panel_date = parsed_value.Value;
                        comparison_date = comparison_value.Value;
                    }
                    else if (context.Field.IsNumeric ||
                        ComparisonOperator != "=" && ComparisonOperator != "<>")
                    {
                        // Numbers are parsed when the field is numeric or the operator is not = or
                        // <>, so a text field with '>' still needs both sides numeric;
                        // double.TryParse uses the current culture. For = or <> on a text field
                        // nothing is parsed.
                        if (double.TryParse(value, out panel_num))
                        {
                            if (!double.TryParse(field_value, out comparison_num))
                            {
                                return InputTextValidationResult.Failure(
                                    "Validation Failed. Comparison Value is not " +
                                    "numeric",
                                    ValidationErrorCodes.ValueInvalid);
                            }
                        }
                        else
                        {
                            return InputTextValidationResult.Failure(
                                "Validation Failed. Field Value is not numeric",
                                ValidationErrorCodes.ValueInvalid);
                        }
                    }

                    // compare the values
                    bool valid_value = true;
                    // The default wording serves the ordering operators; = and <> replace it with
                    // a phrase.
                    string failure_text = $"is not {ComparisonOperator}";
                    switch (ComparisonOperator)
                    {
                        case "=":
                            failure_text = "is not equal to";
                            if (context.Field.IsDate)
                            {
                                valid_value = panel_date == comparison_date;
                            }
                            else if (context.Field.IsNumeric)
                            {
                                valid_value = panel_num == comparison_num;
                            }
                            else
                            {
                                // Text equality compares the untrimmed input with the replaced
                                // comparison value, ignoring case in the current culture.
                                valid_value = string.Equals(value, field_value,
                                    StringComparison.CurrentCultureIgnoreCase);
                            }
                            break;

                        case "<>":
                            failure_text = "is equal to";
                            if (context.Field.IsDate)
                            {
                                valid_value = panel_date != comparison_date;
                            }
                            else if (context.Field.IsNumeric)
                            {
                                valid_value = panel_num != comparison_num;
                            }
                            else
                            {
                                valid_value = !string.Equals(value, field_value,
                                    StringComparison.CurrentCultureIgnoreCase);
                            }
                            break;

                        // Ordering operators compare numbers for every non-date field, which is
                        // why the parse step above requires numbers for them.
                        case ">":
                            if (context.Field.IsDate)
                            {
                                valid_value = panel_date > comparison_date;
                            }
                            else
                            {
                                valid_value = panel_num > comparison_num;
                            }
                            break;

                        case ">=":
                            if (context.Field.IsDate)
                            {
                                valid_value = panel_date >= comparison_date;
                            }
                            else
                            {
                                valid_value = panel_num >= comparison_num;
                            }
                            break;

                        case "<":
                            if (context.Field.IsDate)
                            {
                                valid_value = panel_date < comparison_date;
                            }
                            else
                            {
                                valid_value = panel_num < comparison_num;
                            }
                            break;

                        case "<=":
                            if (context.Field.IsDate)
                            {
                                valid_value = panel_date <= comparison_date;
                            }
                            else
                            {
                                valid_value = panel_num <= comparison_num;
                            }
                            break;
                    }

                    if (!valid_value)
                    {
                        // Example: input '4', operator '>' and item '5' parse to 4 and 5; 4 > 5 is
                        // false, giving 'Validation Failed. 4 is not > 5'.
                        return InputTextValidationResult.Failure(
                            "Validation Failed. " + value + " " +
                            $"{failure_text} {comparator}",
                            ValidationErrorCodes.ValueInvalid);
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception from placeholder handling, parsing or comparison is logged as an
                // error and becomes a ValueInvalid failure carrying the exception's message.
                _logger.LogError("{ex}", e);
                return InputTextValidationResult.Failure(e.Message,
                    ValidationErrorCodes.ValueInvalid);
            }

            // Reached when every item passes, including when the operator matched no case.
            return InputTextValidationResult.Success();
        }
    }
}
