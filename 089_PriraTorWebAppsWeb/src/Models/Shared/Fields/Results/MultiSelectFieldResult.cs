/*
 * Multi-select result built on the custom field base; it reports MultiSelect and holds its choices
 * as strings.
 */
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results
{
    public sealed class MultiSelectFieldResult : CustomFieldResultBase
    {
        public MultiSelectFieldResult(CustomField field)
            : base(field)
        { }

        public override FieldTypes? Type => FieldTypes.MultiSelect;

        public string[] Values { get; internal set; }
    }
}
