namespace PriraTor.Connectors.SharePointOnline.Client.Utility;

/// <summary>
/// The service and desktop connectors' name for the upload field-key helper, which the part holds as
/// PriraTor.Connectors.SharePointOnline.Actions.Upload.FieldValueUtility.
/// </summary>
internal static class FieldValueUtility
{
    public static int NumberFromKey(string key) =>
        PriraTor.Connectors.SharePointOnline.Actions.Upload.FieldValueUtility.NumberFromKey(key);

    public static string NameFromKey(string key) =>
        PriraTor.Connectors.SharePointOnline.Actions.Upload.FieldValueUtility.NameFromKey(key);
}
