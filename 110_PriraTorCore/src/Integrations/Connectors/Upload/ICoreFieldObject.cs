// Joined from 222_PriraTorConnectorHost/src/Client/Upload (the connector host's copy of this field model), in the namespace 110's callers name.
using PriraTor.Connectors.Sdk.Client.Actions.Upload;

namespace PriraTor.Core.Integrations.Connectors.Upload
{
    internal interface ICoreFieldObject : IFieldObject
    {
        /// <summary>
        /// Returns an independent copy, so edits to the clone leave this field unchanged.
        /// </summary>
        ICoreFieldObject DeepClone();
    }
}
