/*
 * Fallback page that wraps any IAppPage and offers only the base LegacyPage properties.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages
{
    public class UnknownPage : LegacyPage<IAppPage>
    {
        public UnknownPage(IAppPage page) : base(page)
        {
        }
    }
}
