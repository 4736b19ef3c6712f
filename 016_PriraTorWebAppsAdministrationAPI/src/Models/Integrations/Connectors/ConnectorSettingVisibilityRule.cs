using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;

// ConnectorSettingLogicalOperator (an older copy stood here) is the one in ConnectorSettingLogicalOperator.cs, which VisibilityRuleMapper uses.

/// <summary>
/// Rule used to control visibility of a connection setting in the UI.
/// </summary>
public sealed class ConnectorSettingVisibilityRule
{
    /// <summary>
    /// Identifier of the setting that should be shown/hidden based on other settings.
    /// </summary>
    public required string SettingId { get; init; }

    /// <summary>
    /// Conditions evaluated against other connection settings.
    /// </summary>
    public required IReadOnlyList<ConnectorSettingCondition> Conditions { get; init; }

    /// <summary>
    /// How multiple conditions are combined. Defaults to <see cref="ConnectorSettingLogicalOperator.And"/>.
    /// </summary>
    public required ConnectorSettingLogicalOperator LogicalOperator { get; init; }
}
