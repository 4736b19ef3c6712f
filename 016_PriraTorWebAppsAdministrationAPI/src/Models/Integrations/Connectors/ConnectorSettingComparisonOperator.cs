namespace PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;
/// <summary>
/// How a connector setting value is compared.
/// </summary>
public enum ConnectorSettingComparisonOperator
{
    /// <summary>
    /// When provided this will resolve if the Value is equal to the Setting Value
    /// </summary>
    Equals,

    /// <summary>
    /// When provided this will resolve if the Value is not equal to the Setting Value
    /// </summary>
    NotEquals
}
