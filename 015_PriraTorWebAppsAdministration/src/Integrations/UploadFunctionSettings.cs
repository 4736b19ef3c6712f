namespace PriraTor.WebApps.Administration.Integrations;

/// <summary>
/// Adds a third group of settings, specific to upload functions.
/// </summary>
public class UploadFunctionSettings : IntegrationFunctionSettings
{
    public IntegrationSetting[] Upload { get; set; } = [];
}
