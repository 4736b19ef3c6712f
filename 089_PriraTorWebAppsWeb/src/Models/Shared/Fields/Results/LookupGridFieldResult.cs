/*
 * Lookup grid result made of rows that reuse the grid row shape.
 */
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results
{
    public sealed class LookupGridFieldResult : BaseFieldResult<LookupGridField>
    {
        public LookupGridFieldResult(LookupGridField field)
            : base(field)
        { }

        public GridFieldRow[] Rows { get; internal set; }
    }
}
