// Joined from 222_PriraTorConnectorHost/src/Client/Upload (the connector host's copy of this field model), in the namespace 110's callers name.
using PriraTor.Connectors.Sdk.Client.Actions.Upload;

namespace PriraTor.Core.Integrations.Connectors.Upload
{
    internal interface ICoreReadOnlyFieldDefinitionObject : IReadOnlyFieldDefinitionObject
    {
        /// <summary>
        /// Copies the read-only view itself, keeping the clone read-only as well.
        /// </summary>
        ICoreReadOnlyFieldDefinitionObject DeepClone();
    }
}
