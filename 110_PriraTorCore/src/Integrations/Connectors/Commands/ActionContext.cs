/*
 * Bundles what a connector action handler needs for one call: the connector, its connection and
 * action settings, and the typed provider that does the work.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.Connectors.Client;
using PriraTor.Primitives;

namespace PriraTor.Core.Integrations.Connectors.Commands;

public class ActionContext<TActionProvider>
    where TActionProvider : class, IActionProvider
{
    public required IConnectorAdapter Connector { get; init; }
    
    /// <summary>
    /// Not required at construction, so it keeps its default until set; handlers pass it to every
    /// provider call.
    /// </summary>
    internal ConnectorContext ConnectorContext { get; init; } = default!;
    
    public required ISettings ConnectionSettings { get; init; }
    public required TActionProvider ActionProvider { get; init; }
    public required ISettings ActionSettings { get; init; }
}
