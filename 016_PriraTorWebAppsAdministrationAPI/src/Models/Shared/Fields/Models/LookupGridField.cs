/*
 * Grid-style field whose Columns are themselves Field objects. Each column is read as its own
 * subtype through Field's converter. It also has an optional import source and grid display and
 * position settings.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models.LookupGrid;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

public class LookupGridField : Field
{
    public new const string TypeId = "lookupGrid";

    public string CustomCss { get; set; }

    public Field[] Columns { get; set; }

    public LookupGridImportSourceModel? ImportSource { get; set; }

    public GridDisplay GridDisplay { get; set; }

    /// <summary>
    /// Starts as AboveFields, which stays in place when the JSON omits it.
    /// </summary>
    public GridPosition GridPosition { get; set; } = GridPosition.AboveFields;
}
