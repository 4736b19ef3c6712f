/*
 * Gives the grid columns form a private helper that turns a grid type into its display name
 * through GridTypeToName.
 */
using PriraTor.Configuration.Models;
using PriraTor.Desktop.UI.WinForms;
#pragma warning disable IDE0130

namespace PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor;

internal partial class GridColumns_Form : FenveTia, IGridColumnsEditorPresenter
{
    private string GetGridTypeName(GridTypes g) => GridTypeToName(g);
}
