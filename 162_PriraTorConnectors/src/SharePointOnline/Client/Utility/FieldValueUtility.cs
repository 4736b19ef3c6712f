namespace PriraTor.Connectors.SharePointOnline.Client.Utility;

/// <summary>
/// The upload field-key helper under the name the service connector and the upload model (Client/Model) use. The
/// part holds it in the desktop connector's file (Client/Connector.cs, left out of the build with the desktop
/// generation) and as PriraTor.Connectors.SharePointOnline.Actions.Upload.FieldValueUtility, which this hands on to;
/// drop this file when Client/Connector.cs is built.
/// </summary>
internal static class FieldValueUtility
{
    public static int NumberFromKey(string key) =>
        PriraTor.Connectors.SharePointOnline.Actions.Upload.FieldValueUtility.NumberFromKey(key);

    public static string NameFromKey(string key) =>
        PriraTor.Connectors.SharePointOnline.Actions.Upload.FieldValueUtility.NameFromKey(key);
}
