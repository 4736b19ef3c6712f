namespace PriraTor.WebApps.Administration.API.Models.Import.SettingsFile;

/// <summary>
/// The answer to a settings file check or app page import (written for the build with its handlers): the app
/// pages of the file, whether this site already has a page of that id, and for an import whether it was added.
/// </summary>
public class SettingsFileImportResponse
{
    public SettingsFileAppPage[] AppPages { get; set; } = [];

    public string? Message { get; set; }
}

public class SettingsFileAppPage
{
    public string Id { get; set; }

    public string Name { get; set; }

    /// <summary>The kind of page (its settings type, e.g. RIAPage, DFAPage).</summary>
    public string Type { get; set; }

    public bool Exists { get; set; }

    public bool Imported { get; set; }
}
