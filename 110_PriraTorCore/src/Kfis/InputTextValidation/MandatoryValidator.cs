/*
 * Fails with the Mandatory error code when FieldAutomation.IsMissingValue reports the value as
 * missing for this field configuration and its processing state; otherwise it succeeds. The
 * validator keeps no state of its own.
 */
using PriraTor.Kfis;
using PriraTor.Kfis.InputTextValidation;

namespace PriraTor.Core.Kfis.InputTextValidation;

public class MandatoryValidator : IInputTextValidator
{
    public string Name => "Mandatory";

    public IInputTextValidatorState? CreateInitialState()
    {
        return null;
    }

    public InputTextValidationResult ValidateValue(string? input_text, IInputTextValidatorState? state, IInputTextValidationContext context)
    {
        if (FieldAutomation.IsMissingValue(context.Field, context.FieldState, input_text))
        {
            return InputTextValidationResult.Failure("Mandatory field requires input", ValidationErrorCodes.Mandatory);
        }

        return InputTextValidationResult.Success();
    }
}
