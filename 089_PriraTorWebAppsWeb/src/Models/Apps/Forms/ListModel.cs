// Written for the build: the answer of ListForms, which FormsController's index page shows: the forms pages the user
// may use (021's GetFormsPages, as the forms API's pages route answers them).
using PriraTor.WebApps.App.Forms.API.Models;

namespace PriraTor.WebApps.Web.Models.Apps.Forms;

public class ListModel
{
    public FormsPage[] Pages { get; set; } = [];
}
