/*
 * Service-layer copy of the same two upload conflict choices, declared separately.
 */
namespace PriraTor.Connectors.SharePointOnline.Service.Actions
{
    internal enum NamingConflictActions
    {
        NewVersion,
        AbortUpload
    }
}
