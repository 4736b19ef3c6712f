/*
 * Plain data: a form's id, its token and its submission time.
 */
namespace PriraTor.WebApps.Web.Requests.Apps.Forms;

public class FormModel
{
    public Guid Id { get; set; }
    public string Token { get; set; }
    public DateTimeOffset SubmissionTimestamp { get; set; }
}
