/*
 * Target a workflow is associated with: a list or content type.
 */
namespace PriraTor.Connectors.SharePointOnline.Client
{
    public enum WorkflowAssociationTypes
    {
        List,
        ContentType
    }
}
