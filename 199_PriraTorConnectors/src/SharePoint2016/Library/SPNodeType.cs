namespace PriraTor.Connectors.SharePoint2016.Library
{
    /// <summary>
    /// Kind of node met while browsing the server, from site down to single file.
    /// </summary>
    public enum SPNodeType
    {
        SITE,
        DOCUMENTLIBRARY,
        GENERICLIST,
        FOLDER,
        FILE
    }
}
