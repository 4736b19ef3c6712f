namespace PriraTor.WebApps.Administration.API.Models.Import.SettingsFile;

/// <summary>
/// The answer to a settings file check or app page import. No handler of those requests was shipped, so
/// no member is read or set yet.
/// </summary>
public class SettingsFileImportResponse
{
}
