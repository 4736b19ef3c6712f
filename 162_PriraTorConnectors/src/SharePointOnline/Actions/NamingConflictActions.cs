/*
 * Lists the two ways to handle a naming conflict on upload.
 */
namespace PriraTor.Connectors.SharePointOnline.Actions
{
    internal enum NamingConflictActions
    {
        NewVersion,
        AbortUpload
    }
}
