/*
 * Zero-based field identifiers for workflow entries and their initiation parameters.
 */
namespace PriraTor.Connectors.SharePoint2016.Client.Model
{
    internal enum WorkflowFields
    {
        Name = 0,
        Type,
        Version,
    }

    internal enum InitiationParameterFields
    {
        Name = 0,
        Value
    }
}
