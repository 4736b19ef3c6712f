/*
 * Rejects a field value by comparing its trimmed text, case-insensitively in the current culture,
 * with a fixed ComparisonText: TextEquals fails on a match and TextNotEquals fails on a
 * difference. It keeps no state between calls and ignores the context.
 */
using System;
using PriraTor.Abstractions;
using PriraTor.Core.Primitives;
using PriraTor.Kfis;
using PriraTor.Kfis.InputTextValidation;

namespace PriraTor.Core.Kfis.InputTextValidation
{
    public class SetErrorWhenTextValidator : IInputTextValidator
    {
        public string ComparisonText { get; }
        public SetErrorWhenTextConditions ErrorCondition { get; }

        public string Name
        {
            get { return "SetErrorWhenText"; }
        }

        public SetErrorWhenTextValidator(string comparison_text,
            SetErrorWhenTextConditions error_condition)
        {
            ComparisonText = comparison_text;
            ErrorCondition = error_condition;
        }

        public IInputTextValidatorState? CreateInitialState()
        {
            return null;
        }

        public InputTextValidationResult ValidateValue(string? input_text,
            IInputTextValidatorState? state,
            IInputTextValidationContext context)
        {
            switch (ErrorCondition)
            {
                case SetErrorWhenTextConditions.TextEquals:
                    // Only the input is trimmed, not ComparisonText, and a null input counts as
                    // empty. Example: with ComparisonText 'N/A', the input ' n/a ' fails
                    // TextEquals, while a ComparisonText of ' N/A' could never equal a trimmed
                    // input.
                    if (string.Equals(input_text?.Trim() ?? string.Empty,
                        ComparisonText, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return InputTextValidationResult.Failure(
                            $"Invalid when field value is '{ComparisonText}'",
                            ValidationErrorCodes.ValueInvalid);
                    }
                    break;

                case SetErrorWhenTextConditions.TextNotEquals:
                    if (!string.Equals(input_text?.Trim() ?? string.Empty,
                        ComparisonText, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return InputTextValidationResult.Failure(
                            "Invalid when field value is not " +
                                $"'{ComparisonText}'",
                            ValidationErrorCodes.ValueInvalid);
                    }
                    break;
            }
            // Any other condition value passes, as does a value that does not trigger its
            // condition.
            return InputTextValidationResult.Success();
        }
    }
}
