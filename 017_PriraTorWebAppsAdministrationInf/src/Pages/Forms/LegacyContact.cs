/*
 * Adapts a DFAPage to the IContact interface, exposing the page's email address as the contact's
 * email source.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms;

public class LegacyContact : PriraTor.WebApps.Administration.Pages.Forms.IContact
{
    private readonly DFAPage _page;

    public LegacyContact(DFAPage page)
    {
        _page = page;
    }

    public string EmailSource => _page.EmailAddress;
}
