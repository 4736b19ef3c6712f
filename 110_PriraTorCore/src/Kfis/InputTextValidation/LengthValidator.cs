/*
 * Checks text length against an inclusive minimum and maximum, skipping empty text on optional
 * fields. Both kinds of failure use the FailLength code.
 */
using PriraTor.Kfis;
using PriraTor.Kfis.InputTextValidation;

namespace PriraTor.Core.Kfis.InputTextValidation;

public class LengthValidator : IInputTextValidator
{
    public LengthValidator(int minimum, int maximum)
    {
        Minimum = minimum;
        Maximum = maximum;
    }

    public string Name => "Length";
    public int Minimum { get; }
    public int Maximum { get; }

    public IInputTextValidatorState? CreateInitialState()
    {
        return null;
    }

    public InputTextValidationResult ValidateValue(string? input_text, IInputTextValidatorState? state, IInputTextValidationContext context)
    {
        if (string.IsNullOrEmpty(input_text) && !context.Field.IsMandatory)
        {
            return InputTextValidationResult.Success();
        }

        // Null text on a mandatory field is measured as 0, so it fails whenever Minimum is above
        // 0. Example: with Minimum 3 and Maximum 10, "ab" fails, "abc" passes, and 11 characters
        // fail.
        var length = input_text?.Length ?? 0;

        if (length < Minimum)
        {
            return InputTextValidationResult.Failure($"This field requires at least {Minimum} characters", ValidationErrorCodes.FailLength);
        }

        if (length > Maximum)
        {
            return InputTextValidationResult.Failure($"Field value is too long. The maximum length is {Maximum} characters", ValidationErrorCodes.FailLength);
        }

        return InputTextValidationResult.Success();
    }
}
