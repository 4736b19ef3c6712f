/*
 * Connection setting definitions together with the rules that control which settings are shown.
 */
using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;

public class ConnectorConnectionTemplate
{
    public required IReadOnlyList<Setting> SettingDefinitions { get; init; }
    public required IReadOnlyList<ConnectorSettingVisibilityRule> SettingVisibilityRules { get; init; }
}
