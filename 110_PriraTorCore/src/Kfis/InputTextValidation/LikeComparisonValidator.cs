/*
 * Fails non-empty text that LikeComparison.IsMatch rejects against the configured pattern. Empty
 * text and an empty pattern always pass.
 */
using PriraTor.Kfis;
using PriraTor.Kfis.InputTextValidation;
using PriraTor.Primitives;

namespace PriraTor.Core.Kfis.InputTextValidation;

public class LikeComparisonValidator : IInputTextValidator
{
    public LikeComparisonValidator(string pattern)
    {
        Pattern = pattern;
    }

    public string Name => "LikeComparison";
    public string Pattern { get; }

    public IInputTextValidatorState? CreateInitialState()
    {
        return null;
    }

    public InputTextValidationResult ValidateValue(string? input_text, IInputTextValidatorState? state, IInputTextValidationContext context)
    {
        // Unlike InputMaskValidator, this does not look at IsMandatory, so empty text passes here
        // even on a mandatory field.
        if (!string.IsNullOrEmpty(input_text))
        {
            if (!string.IsNullOrEmpty(Pattern))
            {
                if (!LikeComparison.IsMatch(input_text ?? string.Empty, Pattern))
                {
                    return InputTextValidationResult.Failure("Field value does not match validation string " + Pattern, ValidationErrorCodes.Fail);
                }
            }
        }

        return InputTextValidationResult.Success();
    }
}
