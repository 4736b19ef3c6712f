namespace PriraTor.Connectors.Shared.Core;

/// <summary>
/// StringConverter's conversion in the extension form the SMTP connector (135) calls it in.
/// </summary>
internal static class StringConverterExtensions
{
    public static bool ConvertToBoolean(this string input_string) => StringConverter.ConvertToBoolean(input_string);

    // The form the DocuWare connector (148) calls.
    public static int ForceConvertToInteger(this string input_string, int force_invalid_values_to) => StringConverter.ForceConvertToInteger(input_string, force_invalid_values_to);

    // The forms the MYOB AccountRight connector (115) calls.
    public static decimal ConvertToCurrency(this string input_string) => StringConverter.ConvertToCurrency(input_string);

    public static decimal ConvertToDecimal(this string input_string) => StringConverter.ConvertToDecimal(input_string);

    public static int ConvertToInteger(this string input_string) => StringConverter.ConvertToInteger(input_string);

    public static Guid ConvertToGuid(this string input_string) => StringConverter.ConvertToGuid(input_string);

    public static DateTime ConvertToDate(this string input_string) => StringConverter.ConvertToDate(input_string);
}
