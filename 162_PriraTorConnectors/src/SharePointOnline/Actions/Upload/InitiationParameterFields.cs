/*
 * Names the two fields an initiation parameter accepts: Name and Value.
 */
namespace PriraTor.Connectors.SharePointOnline.Actions.Upload
{
    internal enum InitiationParameterFields
    {
        Name,
        Value
    }
}
