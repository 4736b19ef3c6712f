/*
 * Dashboard page model holding fields, data panels and a column count; its icon and colours are
 * read through HomePageDisplay, and the constructor makes sure permissions and both lists exist
 * before it sets the page kind.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Pages.Dashboard;
using PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels;
using PriraTor.WebApps.Administration.Infrastructure.Pages;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Dashboard
{
    public class DPDPage : AppPage, IDashboardPage
    {
        public List<Field> Fields { get; set; }

        public int ColumnCount { get; set; }

        public List<DataPanel> DataPanels { get; set; }

        /// <summary>
        /// The new modifier hides an inherited FullWidth, so code holding this page as AppPage
        /// reads the base member, not this one.
        /// </summary>
        public new bool FullWidth { get; set; }

        public bool Hidden { get; set; }

        /// <summary>
        /// Null whenever HomePageDisplay is null, as are the two colours below.
        /// </summary>
        public string Icon => HomePageDisplay?.Icon;

        public string PanelColour => HomePageDisplay?.PanelColour;

        public string TextColour => HomePageDisplay?.TextColour;

        public DPDPage()
        {
            // Keeps any permissions already set and only creates a model when the value is null.
            Permissions = Permissions ?? new Authorization.PermissionService.PermissionModel();

            Fields = new List<Field>();
            DataPanels = new List<DataPanel>();

            PageType = PageType.DPD;
        }
    }
}
