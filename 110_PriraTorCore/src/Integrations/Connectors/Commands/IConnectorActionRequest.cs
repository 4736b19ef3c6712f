// Interface the code implements and calls; written from its implementors (ConnectorActionRequest.cs).
using PriraTor.Configuration.Models;
using PriraTor.Placeholders;

namespace PriraTor.Core.Integrations.Connectors.Commands;

public interface IConnectorActionRequest
{
    string ConnectorId { get; }
    ConnectionProfileReference ConnectionProfileReference { get; }
    ConnectionId LocalConnectionId { get; }
    IConnectorSettingsStore LocalConnectionSettingsStore { get; }
    string ActionId { get; }
    IConnectorSettingsStore ActionSettingsStore { get; }
    PlaceholderReplacer PlaceholderReplacer { get; }
    ConnectorUIContext UIContext { get; }
}
