// Written for the build: the barcode coversheet app page model that AdministrationAppsBarcodeController
// takes and returns and AdministrationBarcodePageProfile maps to and from 017's BCGPage; not shipped.
// Members mirror BCGPage as the profile's settings and permission maps name them.
using PriraTor.WebApps.Administration.API.Models.Pages;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;

namespace PriraTor.WebApps.Administration.API.Models.Apps.BarcodeCoversheet;

/// <summary>
/// A barcode coversheet generator page: its fields, settings and permissions.
/// </summary>
public class BarcodesPage : FieldedPageBase
{
    public Permissions Permissions { get; set; } = new();
    public Settings Settings { get; set; } = new();
}

/// <summary>
/// Users (viewers) and Owners of the page, and whether it needs a signed-in user at all.
/// </summary>
public class Permissions
{
    public bool RequiresAuthentication { get; set; }
    public Permission[] Users { get; set; } = [];
    public Permission[] Owners { get; set; } = [];
}

/// <summary>
/// The page's settings, stored flat on BCGPage.
/// </summary>
public class Settings
{
    public string AuditLogFilePath { get; set; }
    public int BarcodeColumns { get; set; }
    public int BarcodeDpi { get; set; }
    public string BarcodeType { get; set; }
    public Sources GeneratedByField { get; set; }
    public OutputFormat OutputFormat { get; set; }
    public DataFormatModel DataFormat { get; set; }
    public bool RequiresAuthentication { get; set; }
    public string GenerateButtonText { get; set; }
    public string BarcodeDataLabel { get; set; }
    public bool AutomaticallyPrint { get; set; }
    public string FooterText { get; set; }
}
