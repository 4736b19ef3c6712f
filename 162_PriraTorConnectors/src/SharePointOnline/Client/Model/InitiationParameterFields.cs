/*
 * Names the two columns of an initiation parameter entry: name and value.
 */
namespace PriraTor.Connectors.SharePointOnline.Client.Model
{
    internal enum InitiationParameterFields
    {
        Name,
        Value
    }
}
