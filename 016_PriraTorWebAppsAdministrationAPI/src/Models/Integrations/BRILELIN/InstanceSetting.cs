namespace PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

/// <summary>
/// Connection setting details.
/// </summary>
public class InstanceSetting
{
    /// <summary>
    /// An explicit parameterless constructor keeps the type constructible for deserialization.
    /// </summary>
    public InstanceSetting()
    { }

    /// <summary>
    /// Identifier of the connection setting.
    /// </summary>
    public string? Id { get; set; }

    /// <summary>
    /// Configured value of the connection setting.
    /// </summary>
    public string Value { get; set; }
}
