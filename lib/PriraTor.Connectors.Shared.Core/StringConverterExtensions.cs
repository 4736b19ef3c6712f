namespace PriraTor.Connectors.Shared.Core;

/// <summary>
/// StringConverter's conversion in the extension form the SMTP connector (135) calls it in.
/// </summary>
internal static class StringConverterExtensions
{
    public static bool ConvertToBoolean(this string input_string) => StringConverter.ConvertToBoolean(input_string);

    // The form the DocuWare connector (148) calls.
    public static int ForceConvertToInteger(this string input_string, int force_invalid_values_to) => StringConverter.ForceConvertToInteger(input_string, force_invalid_values_to);
}
