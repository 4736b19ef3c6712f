// Interface the code implements and calls; written from its implementors (ConnectorSettingsManager.cs).
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Core.Integrations.Connectors;

public interface IConnectorSettingsManager
{
    ISettings Settings { get; }
    bool LoadSettings();
    bool SettingsHaveChanged();
    bool SaveSettings();
}
