namespace PriraTor.WebApps.Web.Models.Apps.Forms;

/// <summary>
/// The custom CSS of a forms page and of the share link it is opened through.
/// </summary>
public class CssModel
{
    public string PageCustomCss { get; set; }
    public string LinkCustomCss { get; set; }
}

/// <summary>
/// What the generated-barcode page shows.
/// </summary>
public class GenerateBarcodeModel
{
    public PageModel Page { get; set; }
    public bool IsEmbedded { get; set; }
    public string CssUrl { get; set; }
    public string BarcodeGeneratedURL { get; set; }
}

/// <summary>
/// What the saved (and verification required) page shows for a saved form.
/// </summary>
public class SavedModel
{
    public string FormId { get; set; }
    public PageModel Page { get; set; }
    public string Token { get; set; }
    public bool IsEmbedded { get; set; }
    public string CssUrl { get; set; }
    public string Footer { get; set; }
    public string Header { get; set; }
    public bool PersistToken { get; set; }
    public string SessionContactEmail { get; set; }
    public string SavedFormId { get; set; }
    public bool HasTemplate { get; set; }
    public string TemplateContent { get; set; }
    public string VerificationEmail { get; set; }
}
