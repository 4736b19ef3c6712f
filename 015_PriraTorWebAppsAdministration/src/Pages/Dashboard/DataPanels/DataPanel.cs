/*
 * Abstract base for dashboard panels: an id, name, description, disabled flag, icon, font and
 * panel colours, and column and row spans held as strings. XmlInclude lists the five panel
 * subtypes so XmlSerializer can handle them through this base.
 */
using System;
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels
{
    [XmlInclude(typeof(DataPanelSingleItem))]
    [XmlInclude(typeof(DataPanelTable))]
    [XmlInclude(typeof(DataPanelSpacer))]
    [XmlInclude(typeof(DataPanelChart))]
    [XmlInclude(typeof(DataPanelTableExport))]
    public abstract class DataPanel
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Disabled { get; set; }
        public string Icon { get; set; }
        public string FontColour { get; set; }
        public string PanelColour { get; set; }
        public string ColumnSpan { get; set; }
        public string RowSpan { get; set; }
    }
}
