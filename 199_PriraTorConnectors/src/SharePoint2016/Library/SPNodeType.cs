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
        FILE,

        // The names the browse and search callers use: the same kinds, and the older kinds of their own.
        Site = SITE,
        Library = DOCUMENTLIBRARY,
        List = GENERICLIST,
        Folder = FOLDER,
        File = FILE,
        Document = FILE,
        SubSite,
        Metadata,
        Subject,
        PhysicalItem,
        Item
    }
}
