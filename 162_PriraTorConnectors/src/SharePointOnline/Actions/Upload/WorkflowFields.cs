/*
 * Names the top-level fields a workflow accepts: Name, Type and Version.
 */
namespace PriraTor.Connectors.SharePointOnline.Actions.Upload
{
    internal enum WorkflowFields
    {
        Name,
        Type,
        Version
    }
}
