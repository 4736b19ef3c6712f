using System;
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

namespace PriraTor.WebApps.Web.Models.Shared.Fields
{
    /// <summary>
    /// A page field as the server hands it to a view or the client: its configuration, its value and its Vue
    /// model. The Helpers/Fields/IMF factories build one per configured field.
    /// </summary>
    public class ItemMetaDataField
    {
        public string FieldName { get; set; }
        public string DisplayName { get; set; }
        public FieldTypes FieldType { get; set; }
        public string FieldValue { get; set; }
        public string SelectedValue { get; set; }
        public string DefaultValue { get; set; }
        public bool CanEdit { get; set; }
        public bool ShowInSummary { get; set; }
        public string CustomCss { get; set; }
        public string InputPlaceholder { get; set; }
        public bool LabelHidden { get; set; }
        public List<ItemMetaDataField> Columns { get; set; }
        public string ImageId { get; set; }
        public string AltText { get; set; }
        public string ConnectorExistingValueId { get; set; }
        public string ConnectorExistingValueName { get; set; }
        public string DownloadUrl { get; set; }
        public string HelpText { get; set; }
        public bool IsHtml { get; set; }
        public bool Disabled { get; set; }
        public bool Hidden { get; set; }
        // A grid's rows (one field per column in each), its row limits and display settings as its GridField holds
        // them, and a lookup's related fields; the grid and field views (090) read them.
        public List<ItemMetaDataField[]> GridRows { get; set; }
        public int MinRows { get; set; }
        public int MaxRows { get; set; }
        public bool HideGridHeaders { get; set; }
        public bool HideCloneButton { get; set; }
        public string PlaceholderField { get; set; }
        public VueFieldModel Vue { get; set; }
        public GridDisplay GridDisplay { get; set; }
        public GridPosition GridPosition { get; set; }
        public FieldColumnSettings FieldColumnSettings { get; set; }
    }
}
