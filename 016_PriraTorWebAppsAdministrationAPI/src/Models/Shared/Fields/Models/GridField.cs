using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

public class GridField : Field
{
    public new const string TypeId = "grid";

    /// <summary>
    /// Null means no lower bound on rows. Keep it no greater than Maximum when both are set.
    /// </summary>
    public int? Minimum { get; set; }

    public string CustomCss { get; set; }
    public int? Maximum { get; set; }

    /// <summary>
    /// Controls whether or not the headers should be displayed in the control.
    /// </summary>
    public bool HideGridHeaders { get; set; }

    /// <summary>
    /// Controls whether or not the CLONE button that can be used to duplicate a row is displayed.
    /// </summary>
    public bool HideCloneButton { get; set; }

    /// <summary>
    /// Controls whether or not the REMOVE button that can be used to delete a row is displayed.
    /// </summary>
    public bool HideRemoveButton { get; set; }

    /// <summary>
    /// Controls whether or not the CLEAR ROWS button that can be used to reset the control to default is displayed.
    /// </summary>
    public bool ShowClearRowsButton { get; set; }

    /// <summary>
    /// Controls whether or not the IMPORT button that can be used to import rows or pages from the Import Library is displayed.
    /// </summary>
    public bool EnableImport { get; set; }

    /// <summary>
    /// Controls whether or not the user can drag individual rows to reorder the rows (or pages) in the control.
    /// </summary>
    public bool ReorderRows { get; set; }

    /// <summary>
    /// Controls whether the Header row will be included by default for exports and validation.
    /// </summary>
    public bool DefaultIncludeHeaders { get; set; }


    /// <summary>
    /// Dictates whether or not the Ctrl+Ins can be used to add rows to the control.
    /// </summary>
    public bool EnterAddRowShortcut { get; set; }

    /// <summary>
    /// Text for Add a Row.
    /// </summary>
    public string AddRowText { get; set; }

    /// <summary>
    /// Each column is itself a Field, read back through the same "type" discriminator, so grids can
    /// nest any registered field type.
    /// </summary>
    public Field[] Columns { get; set; }

    public GridDisplay GridDisplay { get; set; }

    /// <summary>
    /// JSON without a position loads as above the fields.
    /// </summary>
    public GridPosition GridPosition { get; set; } = GridPosition.AboveFields;
}
