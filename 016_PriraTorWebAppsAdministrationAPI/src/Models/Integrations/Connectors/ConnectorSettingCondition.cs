using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;

/// <summary>
/// How a condition's setting value is compared with its expected value.
/// </summary>
public enum ConnectorSettingComparisonOperator
{
    [JsonProperty("equal")]
    Equal,

    [JsonProperty("notEqual")]
    NotEqual
}

/// <summary>
/// One test that compares another setting, found by SettingId, with Value using Operator.
/// </summary>
public class ConnectorSettingCondition
{
    public required string SettingId { get; init; }

    public required ConnectorSettingComparisonOperator Operator { get; init; }

    public required string Value { get; init; }
}
