/*
 * Wraps a DFAPage as an IDisplay; it keeps the page but exposes no members of its own.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms;

internal class LegacyDisplay : PriraTor.WebApps.Administration.Pages.Forms.IDisplay
{
    private readonly DFAPage _page;

    public LegacyDisplay(DFAPage page)
    {
        _page = page;
    }
}
