// Joined from 222_PriraTorConnectorHost/src/Client/Upload (the connector host's copy of this field model), in the namespace 110's callers name.
using PriraTor.Connectors.Sdk.Client.Actions.Upload;

namespace PriraTor.Core.Integrations.Connectors.Upload
{
    /// <summary>
    /// A field set on the host side: the connector-facing IFieldSet that can also be cloned as one of
    /// its parent's items.
    /// </summary>
    internal interface ICoreFieldSet : IFieldSet, ICoreFieldObject
    {
    }
}
