// Joined from 222_PriraTorConnectorHost/src/Client/Upload (the connector host's copy of this field model), in the namespace 110's callers name.
using PriraTor.Connectors.Sdk.Client.Actions.Upload;

namespace PriraTor.Core.Integrations.Connectors.Upload
{
    internal interface ICoreFieldDefinitionObject : IFieldDefinitionObject
    {
        /// <summary>
        /// Returns an independent copy, so changes to the clone never reach this definition.
        /// </summary>
        ICoreFieldDefinitionObject DeepClone();

        ICoreReadOnlyFieldDefinitionObject AsReadOnly();
    }
}
