// Written for the build: the body FormsController answers a refused form action with (400), saying why and whether
// the form can be sent again.
namespace PriraTor.WebApps.Web.Models.Apps.Forms;

public class FormSubmissionError
{
    public string Message { get; set; }
    public bool CanResubmit { get; set; }
}
