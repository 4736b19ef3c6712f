namespace PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

/// <summary>
/// Configuration used to perform lookup operations against an BRILELIN.
/// </summary>
public class IntegrationLookupConfiguration
{
    /// <summary>
    /// Identifier of the integration instance from which lookup is being performed.
    /// </summary>
    public Guid? InstanceId { get; set; }

    /// <summary>
    /// The identifier of the execution action to be used for this lookup operation.
    /// </summary>
    public string? ActionId { get; set; }

    /// <summary>
    /// The fundamental settings values provided to enable the integration to be used when performing lookups.
    /// </summary>
    public SettingValue[]? Settings { get; set; }
}
