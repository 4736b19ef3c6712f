/*
 * Result of a grid field: an array of rows, each holding one field result per column. Both arrays
 * can only be set from inside the assembly.
 */
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results
{
    public sealed class GridFieldResult : BaseFieldResult<GridField>
    {
        public GridFieldResult(GridField field)
            : base(field)
        { }

        public GridFieldRow[] Rows { get; internal set; }
    }

    public class GridFieldRow
    {
        public IFieldResult[] Columns { get; internal set; }
    }
}
