/*
 * Reports whether validation mode is on, and keeps a validation error message that can be read and
 * written. The message key is the only one accepted by SetValue.
 */
namespace PriraTor.PluginHost.SettingHandlers;

internal sealed class ValidationModeSettingHandler : ISettingHandler
{
    private readonly bool _isValidationMode;

    public ValidationModeSettingHandler(bool is_validation_mode)
    {
        _isValidationMode = is_validation_mode;
    }

    /// <summary>
    /// Starts as null, so reading the message key before any write gives a result that holds null.
    /// </summary>
    public string ValidationErrorMessage { get; set; }

    public GetSettingValueResult GetValue(SettingKey key, string default_value, bool is_encrypted, bool is_path)
    {
        return key.LowercasePath switch
        {
            @"system\global\isvalidationmode" => new GetSettingValueResult(_isValidationMode.ToString()),
            @"system\global\validationerrormessage" => new GetSettingValueResult(ValidationErrorMessage),
            _ => null
        };
    }

    public bool SetValue(SettingKey key, string new_value, bool is_encrypted, bool is_path)
    {
        // A write to any other key, including the validation-mode key, returns false and leaves
        // the message unchanged.
        if (key.LowercasePath == @"system\global\validationerrormessage")
        {
            ValidationErrorMessage = new_value;
            return true;
        }
        return false;
    }
}
