namespace PriraTor.Connectors.SharePointOnline.Client;

/// <summary>
/// Kind of node in the site tree: site, library, list, folder or file.
/// </summary>
public enum SpNodeType
{
    Site,
    Documentlibrary,
    Genericlist,
    Folder,
    File,

    // The name the web-app connector gives a document library.
    Library = Documentlibrary,

    // The names of the older SPNodeType (SPNodeType.cs, the same kinds), which the connector's older callers use.
    SITE = Site,
    DOCUMENTLIBRARY = Documentlibrary,
    GENERICLIST = Genericlist,
    FOLDER = Folder,
    FILE = File
}
