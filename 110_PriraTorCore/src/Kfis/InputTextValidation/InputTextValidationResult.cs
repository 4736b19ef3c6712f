/*
 * Holds the outcome of one validator run: an error code with a message, plus an optional
 * replacement for the input text.
 */
using PriraTor.Kfis;
using PriraTor.Kfis.InputTextValidation;

namespace PriraTor.Core.Kfis.InputTextValidation;

public class InputTextValidationResult
{
    public string ErrorMessage { get; set; } = string.Empty;
    public ValidationErrorCodes ErrorCode { get; set; }
    /// <summary>
    /// Validity comes from the code alone, so a result whose code is Success counts as valid even
    /// if it carries a message.
    /// </summary>
    public bool IsValid => ErrorCode == ValidationErrorCodes.Success;
    public string ModifiedText { get; private set; } = string.Empty;
    public bool TextWasModified { get; set; }
    public InputTextSourceTypes TextSource { get; set; }

    /// <summary>
    /// This is the only way ModifiedText is set. It also marks the text as modified and records
    /// where the new value came from.
    /// </summary>
    public void ChangeInputText(InputTextSourceTypes source_type, string new_value)
    {
        TextWasModified = true;
        TextSource = source_type;
        ModifiedText = new_value;
    }

    public static InputTextValidationResult Success()
    {
        return new InputTextValidationResult
        {
            ErrorCode = ValidationErrorCodes.Success
        };
    }

    public static InputTextValidationResult Failure(string error_message, ValidationErrorCodes error_code = ValidationErrorCodes.Fail)
    {
        return new InputTextValidationResult
        {
            ErrorCode = error_code,
            ErrorMessage = error_message
        };
    }
}
