namespace PriraTor.Connectors.Box.Client.Actions;

using PriraTor.Connectors.Sdk.Client.Actions;

/// <summary>
/// Route Output Document: uploads each routed document to the chosen output folder, with the same settings and
/// upload as the job output action.
/// </summary>
internal class RoutingOutputDocument : JobOutputDocument, IRoutingOutputDocument
{
    public RoutingOutputDocument(Connector connector) : base(connector)
    {
    }
}
