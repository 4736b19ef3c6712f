namespace PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

/// <summary>
/// Generic setting with a value.
/// </summary>
public class SettingValue
{
    /// <summary>
    /// Identifier of the setting.
    /// </summary>
    public string? Id { get; set; }

    /// <summary>
    /// Value of the setting.
    /// </summary>
    public string? Value { get; set; }
}
