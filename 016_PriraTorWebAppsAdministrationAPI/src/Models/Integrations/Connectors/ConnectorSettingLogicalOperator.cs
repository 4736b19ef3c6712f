namespace PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;
/// <summary>
/// The numeric values are fixed, with And as 0 and Or as 1.
/// </summary>
public enum ConnectorSettingLogicalOperator
{
    /// <summary>
    /// If the state for nextpage is this state and Setting has this state then the state will transition to the next
    /// </summary>
    And = 0,
    /// <summary>
    /// If the state for nextpage is this state and Setting has any state that is this state then the state will transition to the next
    /// </summary>
    Or = 1
}
