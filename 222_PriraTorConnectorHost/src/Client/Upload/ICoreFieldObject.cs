/*
 * Adds deep copying to the SDK field contract, typed as the host-side interface.
 */
using PriraTor.Connectors.Sdk.Client.Actions.Upload;

namespace PriraTor.ConnectorHost.Client.Upload
{
    internal interface ICoreFieldObject : IFieldObject
    {
        ICoreFieldObject DeepClone();
    }
}
