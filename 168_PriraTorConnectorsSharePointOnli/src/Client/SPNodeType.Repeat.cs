/*
 * Classifies a SharePoint node as site, library, list, folder or file.
 */
namespace PriraTor.Connectors.SharePointOnline.Client
{
    public enum SPNodeType
    {
        SITE,
        DOCUMENTLIBRARY,
        GENERICLIST,
        FOLDER,
        FILE
    }
}
