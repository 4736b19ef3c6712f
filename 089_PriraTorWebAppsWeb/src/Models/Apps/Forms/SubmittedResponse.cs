namespace PriraTor.WebApps.Web.Models.Apps.Forms;

/// <summary>
/// What the submitted page shows after a form has gone in.
/// </summary>
public class SubmittedResponse
{
    public string Token { get; set; }
    public string FormId { get; set; }
    public PageModel Page { get; set; }
    public string SubmissionId { get; set; }
    public bool Downloadable { get; set; }
    public bool IsEmbedded { get; set; }
    public string CssUrl { get; set; }
    public string Title { get; set; }
    public string Footer { get; set; }
    public string Header { get; set; }
    public bool ShowStartOverButton { get; set; }
    public bool CanViewManage { get; set; }
    public bool CanViewUserControl { get; set; }
    public bool HasTemplate { get; set; }
    public string TemplateContent { get; set; }
    public bool EditingFormTemplate { get; set; }
}

/// <summary>
/// What the token error page shows when a form link's token is not accepted.
/// </summary>
public class TokenErrorModel
{
    public PageModel Page { get; set; }
    public string Token { get; set; }
    public bool IsEmbedded { get; set; }
    public string CssUrl { get; set; }
    public string Footer { get; set; }
    public string Header { get; set; }
    public bool HasTemplate { get; set; }
    public string TemplateContent { get; set; }
}
