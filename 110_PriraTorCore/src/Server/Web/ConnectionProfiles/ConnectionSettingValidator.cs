/*
 * Checks a ConnectionSetting's value against its TextBoxValidation rule and returns whether it is
 * valid plus a message that is empty on success. Only the String, MultiLineString and Text editors
 * in Editable mode are checked. A null or empty value always passes. Parsing uses the invariant
 * culture, so "." is the only decimal separator.
 */
using System.Globalization;
using PriraTor.Server.Web.ConnectionProfiles;

namespace PriraTor.Core.Server.Web.ConnectionProfiles;

internal class ConnectionSettingValidator
{
    public (bool, string) Validate(ConnectionSetting setting)
    {
        var editor = setting.SettingEditor;

        if (editor == SettingEditors.String
            || editor == SettingEditors.MultiLineString
            || editor == SettingEditors.Text)
        {
            var edit_mode = setting.EditMode;

            // Password-mode fields skip validation entirely, whatever their TextBoxValidation
            // says.
            if (edit_mode == SettingEditModes.Editable)
            {
                var validate_result = ValidateText(setting.Value, setting.TextBoxValidation);

                return validate_result;
            }

            return (true, string.Empty);
        }

        return (true, string.Empty);
    }

    private (bool, string) ValidateText(string text, TextBoxValidations validation)
    {
        if (string.IsNullOrEmpty(text))
            return (true, string.Empty);

        switch (validation)
        {
            case TextBoxValidations.Integer:
                return IsInteger(text) ? (true, string.Empty) : (false, "A valid integer is required");

            case TextBoxValidations.IntegerPositive:
                return IsPositiveInteger(text) ? (true, string.Empty) : (false, "A valid positive integer is required");

            case TextBoxValidations.Decimal:
                return IsDecimal(text) ? (true, string.Empty) : (false, "A valid decimal is required");

            case TextBoxValidations.DecimalPositive:
                return IsPositiveDecimal(text) ? (true, string.Empty) : (false, "A valid positive decimal is required");

            default:
                return (true, string.Empty);
        }
    }

    private bool IsInteger(string text)
    {
        // Only a leading sign is allowed, so "-5" passes while " 5", "1,000" and "99999999999"
        // (int overflow) fail.
        return int.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out _);
    }

    private bool IsPositiveInteger(string text)
    {
        // NumberStyles.None rejects any sign or whitespace: "-3" and "+3" fail, but "0" passes, so
        // zero counts as positive here.
        return int.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out _);
    }

    private bool IsDecimal(string text)
    {
        // A sign and a decimal point are allowed, but no exponent or thousands separator: "-1.5"
        // passes, "1e3" fails.
        return decimal.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out _);
    }

    private bool IsPositiveDecimal(string text)
    {
        // With no sign allowed, "0.5" passes and "-0.5" fails.
        return decimal.TryParse(text, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out _);
    }
}
