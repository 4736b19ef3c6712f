namespace PriraTor.WebApps.Web.Models.Apps.Forms;

/// <summary>
/// Outcome of a form submit, save, cancel, verify or template save; FormsController picks the redirect from
/// whichever member is set.
/// </summary>
public class SubmitResultModel
{
    public string SubmissionId { get; set; }
    public string SavedId { get; set; }
    public string TemplateId { get; set; }
    public string BarcodeUrl { get; set; }
    public string VerificationEmailAddress { get; set; }
    public bool Deleted { get; set; }
    public string Error { get; set; }
}
