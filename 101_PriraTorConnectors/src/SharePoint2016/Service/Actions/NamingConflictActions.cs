/*
 * Naming conflict choices for an upload: add a new version, or abort.
 */
namespace PriraTor.Connectors.SharePoint2016.Service.Actions
{
    internal enum NamingConflictActions
    {
        NewVersion,
        AbortUpload
    }
}
