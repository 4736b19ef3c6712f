using PriraTor.Connectors.Sdk.Client.Actions.Upload;

namespace PriraTor.ConnectorHost.Client.Upload
{
    /// <summary>
    /// A field set on the host side: the connector-facing IFieldSet that can also be cloned as one of
    /// its parent's items.
    /// </summary>
    internal interface ICoreFieldSet : IFieldSet, ICoreFieldObject
    {
    }
}
