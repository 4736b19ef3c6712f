/*
 * Selection column for grids, with a select-all header switch, a boolean default and an optional
 * string value.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

public class GridSelectionField : Field
{
    public new const string TypeId = "grid-selection";

    public bool ShowSelectAllHeader { get; set; }
    public bool DefaultValue { get; set; }
    public string? Value { get; set; }
}
