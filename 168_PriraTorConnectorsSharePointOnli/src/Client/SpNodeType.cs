/*
 * Kinds of SharePoint node: site, library, list, folder, file.
 */
namespace PriraTor.Connectors.SharePointOnline.Client;

public enum SpNodeType
{
    Site,
    Documentlibrary,
    Genericlist,
    Folder,
    File
}
