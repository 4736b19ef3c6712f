namespace PriraTor.Connectors.SharePointOnline.Client.Utility;

/// <summary>
/// The service connector's name for the upload field-key helper, which the part holds as
/// PriraTor.Connectors.SharePointOnline.Actions.Upload.FieldValueUtility.
/// </summary>
internal static class FieldValueUtility
{
    public static int NumberFromKey(string key) =>
        PriraTor.Connectors.SharePointOnline.Actions.Upload.FieldValueUtility.NumberFromKey(key);
}
