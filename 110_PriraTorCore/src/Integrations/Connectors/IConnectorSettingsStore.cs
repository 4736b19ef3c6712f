// Interface the code implements and calls; written from its implementors (ConnectorSettingsStore.cs, NullConnectorSettingsStore.cs, ConnectorIdAndCategoryAwareSettingsStore.cs).
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Client;
using System.Collections.Generic;

namespace PriraTor.Core.Integrations.Connectors;

public interface IConnectorSettingsStore
{
    string GetValue(string setting_id, ConnectorSettingValueOptions options = default);
    void SetValue(string setting_id, string new_value, ConnectorSettingValueOptions options = default);
}
