// Written for the build: the custom-barcodes app page model that AdministrationAppsCustomBarcodesController
// takes and returns and AdministrationCustomBarcodesPageProfile maps to and from 017's CBGPage; not
// shipped. Members are those the profile and handlers use, in the style of the other app page models.
using System.Collections.Generic;
using PriraTor.WebApps.Administration.API.Models.Pages;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;

namespace PriraTor.WebApps.Administration.API.Models.Apps.CustomBarcodes;

/// <summary>
/// A custom barcode generator page: who may use it and its settings.
/// </summary>
public class CustomBarcodesPage : PageBase
{
    public Permissions Permissions { get; set; } = new();
    public Settings Settings { get; set; } = new();
}

/// <summary>
/// Users (viewers) and Owners of the page.
/// </summary>
public class Permissions
{
    public Permission[] Users { get; set; } = [];
    public Permission[] Owners { get; set; } = [];
}

/// <summary>
/// The page's settings, stored flat on CBGPage.
/// </summary>
public class Settings
{
    public string AuditLogFilePath { get; set; }
    public List<string> SupportedBarcodeTypes { get; set; } = new();
}
