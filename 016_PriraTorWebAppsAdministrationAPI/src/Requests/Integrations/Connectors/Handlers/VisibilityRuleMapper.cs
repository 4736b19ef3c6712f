/*
 * Converts a connector SDK setting's visibility rule, with its conditions and operators, into the
 * administration API's ConnectorSetting model types through a family of Map overloads.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Connectors.Handlers;

using SettingsSdk = global::PriraTor.WebApps.Connectors.Sdk;

internal static class VisibilityRuleMapper
{
    /// <summary>
    /// Expects setting.VisibilityRule to be non-null; Select(Map) resolves to the SettingCondition
    /// overload, so each condition is converted in order.
    /// </summary>
    public static ConnectorSettingVisibilityRule Map(SettingsSdk.ISetting setting)
    {
        return new ConnectorSettingVisibilityRule
        {
            SettingId = setting.Id,
            Conditions = setting.VisibilityRule.Conditions.Select(Map).ToArray(),
            LogicalOperator = Map(setting.VisibilityRule.LogicalOperator),
        };
    }

    public static ConnectorSettingCondition Map(SettingsSdk.SettingCondition condition)
    {
        return new ConnectorSettingCondition
        {
            SettingId = condition.SettingId,
            Operator = Map(condition.Operator),
            Value = condition.Value
        };
    }

    /// <summary>
    /// Only Equals and NotEquals are handled; any other value throws UnreachableException rather
    /// than mapping to a default.
    /// </summary>
    public static ConnectorSettingComparisonOperator Map(SettingsSdk.SettingComparisonOperator @operator)
    {
        return @operator switch
        {
            SettingsSdk.SettingComparisonOperator.Equals => ConnectorSettingComparisonOperator.Equals,
            SettingsSdk.SettingComparisonOperator.NotEquals => ConnectorSettingComparisonOperator.NotEquals,
            _ => throw new System.Diagnostics.UnreachableException()
        };
    }

    /// <summary>
    /// Same pattern as the comparison operator: And and Or map by name, and anything else throws
    /// UnreachableException.
    /// </summary>
    public static ConnectorSettingLogicalOperator Map(SettingsSdk.SettingLogicalOperator @operator)
    {
        return @operator switch
        {
            SettingsSdk.SettingLogicalOperator.And => ConnectorSettingLogicalOperator.And,
            SettingsSdk.SettingLogicalOperator.Or => ConnectorSettingLogicalOperator.Or,
            _ => throw new System.Diagnostics.UnreachableException()
        };
    }
}
