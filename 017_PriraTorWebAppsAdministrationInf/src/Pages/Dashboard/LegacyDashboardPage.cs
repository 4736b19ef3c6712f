using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Dashboard;
using PriraTor.WebApps.Administration.Pages.Dashboard;
using PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Dashboard
{
    /// <summary>
    /// Presents a stored dashboard page (DPD) as the dashboard page the app reads.
    /// </summary>
    public class LegacyDashboardPage : LegacyPage<DPDPage>, IDashboardPage
    {
        public LegacyDashboardPage(DPDPage page) : base(page)
        {
        }

        public List<Field> Fields => Page.Fields;
        public int ColumnCount => Page.ColumnCount;
        public List<DataPanel> DataPanels => Page.DataPanels;
    }
}
