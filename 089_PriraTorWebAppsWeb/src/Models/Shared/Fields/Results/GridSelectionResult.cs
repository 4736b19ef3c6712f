/*
 * Grid selection result: a boolean value with Type always reported as GridSelection.
 */
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results
{
    public sealed class GridSelectionResult : BaseFieldResult<GridSelectionField>
    {
        public GridSelectionResult(GridSelectionField field)
            : base(field)
        { }

        public FieldTypes? Type => FieldTypes.GridSelection;

        public bool Value { get; internal set; }
    }
}
