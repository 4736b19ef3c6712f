/*
 * Page model for a barcode coversheet generator: a fielded AppPage that carries layout, barcode
 * and output options, with defaults supplied by the constructor.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Pages.Barcode;
using PriraTor.WebApps.Administration.Profiles.Internals;
using PriraTor.WebApps.Authorization.PermissionService;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.BarcodeCoversheet;

public class BCGPage : AppPage, IFieldedPage
{
    public List<Field> Fields { get; set; }
    public GeneratedBySources GeneratedByField { get; set; }
    public BCGOutputFormat OutputFormat { get; set; }
    public int ColumnCount { get; set; }
    public bool RequiresAuthentication { get; set; }
    public string BarcodeType { get; set; }
    public string CoversheetTitle { get; set; }
    public int BarcodeColumns { get; set; }
    public int BarcodeDpi { get; set; }
    public BCGDataFormat DataFormat { get; set; }
    public string GenerateButtonText { get; set; }
    public bool AutomaticallyPrint { get; set; }
    public string BarcodeDataLabel { get; set; }
    public string FooterText { get; set; }

    public BCGPage()
    {
        // The ??= keeps any PermissionModel the AppPage base constructor may already have set, and
        // creates an empty one only when none exists.
        Permissions ??= new PermissionModel();
        Fields = new List<Field>();
        PageType = PageType.BCG;
        // By default this is a Pdf417 barcode at 96 dpi with 7 barcode columns; ColumnCount (4) is
        // a separate setting from BarcodeColumns.
        BarcodeType = "Pdf417";
        BarcodeColumns = 7;
        BarcodeDpi = 96;
        ColumnCount = 4;
        // Setters run after construction override these defaults.
        RequiresAuthentication = true;
        AutomaticallyPrint = true;
    }
}
