/*
 * Grid field model serialized with type "grid". After the base constructor fills the shared
 * settings, it copies the grid's row limits, header and button toggles, import and reorder flags,
 * add-row text, Enter shortcut, and display and position settings from the GridField.
 */
using System.Runtime.Serialization;
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

[DataContract]
public class VueGridFieldModel : VueFieldModel
{
    [DataMember(Name = "type")]
    public override string Type { get; } = "grid";

    [DataMember(Name = "hideGridHeaders")] public bool HideGridHeaders { get; set; }
    [DataMember(Name = "hideCloneButton")] public bool HideCloneButton { get; set; }
    [DataMember(Name = "hideRemoveButton")]
    public bool HideRemoveButton { get; set; }

    [DataMember(Name = "showClearRowsButton")]
    public bool ShowClearRowsButton { get; set; }

    [DataMember(Name = "enableImport")] public bool EnableImport { get; set; }

    [DataMember(Name = "reorderRows")] public bool ReorderRows { get; set; }

    [DataMember(Name = "addRowText")] public string AddRowText { get; set; }

    [DataMember(Name = "defaultIncludeHeaders")]
    public bool DefaultIncludeHeaders { get; set; }

    /// <summary>
    /// Copied as given: nothing here checks that MinRows is at most MaxRows or that either is
    /// non-negative.
    /// </summary>
    [DataMember(Name = "minRows")] public int MinRows { get; set; }
    [DataMember(Name = "maxRows")] public int MaxRows { get; set; }
    
    [DataMember(Name = "enterAddRowShortcut")]
    public bool EnterAddRowShortcut { get; set; }
    
    [DataMember(Name = "gridDisplay")]
    public GridDisplay GridDisplay { get; set; }

    [DataMember(Name = "gridPosition")]
    public GridPosition GridPosition { get; set; }
    
    /// <summary>
    /// Runs after VueFieldModel's constructor, so the shared settings, including the filtered
    /// validation and visibility rules, are already in place.
    /// </summary>
    public VueGridFieldModel(GridField field) : base(field)
    {
        MaxRows = field.MaxRows;
        MinRows = field.MinRows;
        LabelHidden = field.LabelHidden;
        HideGridHeaders = field.HideGridHeaders;
        HideCloneButton = field.HideCloneButton;
        ShowClearRowsButton = field.ShowClearRowsButton;
        EnableImport = field.EnableImport;
        ReorderRows = field.ReorderRows;
        DefaultIncludeHeaders = field.DefaultIncludeHeaders;
        EnterAddRowShortcut = field.EnterAddRowShortcut;
        AddRowText = field.AddRowText;
        GridDisplay = field.GridDisplay;
        GridPosition = field.GridPosition;
    }
}
