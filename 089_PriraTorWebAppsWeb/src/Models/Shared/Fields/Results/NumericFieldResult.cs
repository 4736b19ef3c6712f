/*
 * Numeric field result; the value is kept as a string, and Type is always Numeric.
 */
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results
{
    public sealed class NumericFieldResult : BaseFieldResult<NumericField>
    {
        public NumericFieldResult(NumericField field)
            : base(field)
        { }

        public FieldTypes? Type => FieldTypes.Numeric;

        public string Value { get; internal set; }
    }
}
