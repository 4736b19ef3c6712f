/*
 * Extends the SDK field-definition contract so host code can deep-copy a definition or get a
 * read-only view of it.
 */
using PriraTor.Connectors.Sdk.Client.Actions.Upload;

namespace PriraTor.ConnectorHost.Client.Upload
{
    internal interface ICoreFieldDefinitionObject : IFieldDefinitionObject
    {
        ICoreFieldDefinitionObject DeepClone();

        ICoreReadOnlyFieldDefinitionObject AsReadOnly();
    }
}
