/*
 * Carries the inputs ConnectorActionExecutor reads: connector and action ids, a connection profile
 * reference with a local connection id and store, the action settings store, the placeholder
 * replacer and the UI context.
 */
using PriraTor.Configuration.Models;
using PriraTor.Placeholders;

namespace PriraTor.Core.Integrations.Connectors.Commands;

public record ConnectorActionRequest : IConnectorActionRequest
{
    public required string                   ConnectorId               { get; init; }
    public required ConnectionProfileReference ConnectionProfileReference { get; init; }
    /// <summary>
    /// This is the only member not marked required. It goes to the connection settings container
    /// loader together with the local store.
    /// </summary>
    public ConnectionId                      LocalConnectionId           { get; init; }
    public required IConnectorSettingsStore  LocalConnectionSettingsStore { get; init; }
    public required string                   ActionId                  { get; init; }
    public required IConnectorSettingsStore  ActionSettingsStore        { get; init; }
    public required PlaceholderReplacer      PlaceholderReplacer       { get; init; }
    public required ConnectorUIContext       UIContext                 { get; init; }
}
