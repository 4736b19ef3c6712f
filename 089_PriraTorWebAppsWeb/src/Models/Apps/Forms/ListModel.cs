// Written for the build: the answer of ListForms, which FormsController's index page shows. No handler of ListForms
// and no view of it were shipped, so nothing names its members yet.
namespace PriraTor.WebApps.Web.Models.Apps.Forms;

public class ListModel
{
}
