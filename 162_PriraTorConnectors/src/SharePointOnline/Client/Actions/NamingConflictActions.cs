/*
 * Choices for an upload that meets a same-named file: add a version, or stop.
 */
namespace PriraTor.Connectors.SharePointOnline.Client.Actions
{
    internal enum NamingConflictActions
    {
        NewVersion,
        AbortUpload
    }
}
