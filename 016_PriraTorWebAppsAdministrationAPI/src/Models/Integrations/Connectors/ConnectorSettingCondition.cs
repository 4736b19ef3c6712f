using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;

// ConnectorSettingComparisonOperator (an older copy stood here) is the one in ConnectorSettingComparisonOperator.cs, which VisibilityRuleMapper uses.

/// <summary>
/// One test that compares another setting, found by SettingId, with Value using Operator.
/// </summary>
public class ConnectorSettingCondition
{
    public required string SettingId { get; init; }

    public required ConnectorSettingComparisonOperator Operator { get; init; }

    public required string Value { get; init; }
}
