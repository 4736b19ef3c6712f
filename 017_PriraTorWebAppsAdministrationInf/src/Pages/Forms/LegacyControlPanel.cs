/*
 * Exposes a DFAPage's control panel settings as IControlPanel, reading the page's current
 * ControlPanelSettings on every property access rather than keeping a copy.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Pages.Forms;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms;

public class LegacyControlPanel(DFAPage page) : IControlPanel
{
    private readonly DFAPage _page = page;

    public bool UserEnabled => _page.ControlPanelSettings.UserEnabled;
    public bool UserAllowTemplateUpload => _page.ControlPanelSettings.UserAllowTemplateUpload;
}
