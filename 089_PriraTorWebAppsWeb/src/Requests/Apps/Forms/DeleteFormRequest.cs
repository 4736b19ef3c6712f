// Written for the build: FormsController names this request in a using alias; no file declared it.
namespace PriraTor.WebApps.Web.Requests.Apps.Forms;

public class DeleteFormRequest
{
}
