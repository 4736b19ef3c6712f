/*
 * Holds the result of an approval: a redirect URL and a form id. NotFound builds a new instance on
 * every read, with both left unset.
 */
namespace PriraTor.WebApps.Web.Requests.Apps.Forms;

public class ApproveFormResponse
{
    public string RedirectUrl { get; set; }
    public Guid? FormId { get; set; }
    public static ApproveFormResponse NotFound=> new ApproveFormResponse(){ FormId = null};
}
