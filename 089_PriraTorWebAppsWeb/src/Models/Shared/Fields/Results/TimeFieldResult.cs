/*
 * Time field result; the value is kept as a string, and Type is always Time.
 */
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results
{
    public sealed class TimeFieldResult : BaseFieldResult<TimeField>
    {
        public TimeFieldResult(TimeField field)
            : base(field)
        { }

        public FieldTypes? Type => FieldTypes.Time;

        public string Value { get; internal set; }
    }
}
