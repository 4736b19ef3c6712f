/*
 * Lookup field result with a single Value, a Values array and a display name, all set inside the
 * assembly.
 */
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results
{
    public sealed class LookupFieldResult : BaseFieldResult<LookupField>
    {
        public LookupFieldResult(LookupField field)
            : base(field)
        { }

        public string Value { get; internal set; }
        public string[] Values { get; internal set; }

        public string DisplayName { get; internal set; }
    }
}
