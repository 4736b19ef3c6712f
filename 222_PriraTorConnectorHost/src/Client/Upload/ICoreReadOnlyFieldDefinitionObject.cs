/*
 * Adds deep copying to the SDK read-only field-definition contract; the copy is still typed as
 * read-only.
 */
using PriraTor.Connectors.Sdk.Client.Actions.Upload;

namespace PriraTor.ConnectorHost.Client.Upload
{
    internal interface ICoreReadOnlyFieldDefinitionObject : IReadOnlyFieldDefinitionObject
    {
        ICoreReadOnlyFieldDefinitionObject DeepClone();
    }
}
