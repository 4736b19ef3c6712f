/*
 * ID counter result whose value is a string; its constructor always sets Type to Text.
 */
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results
{
    public class IDCounterFieldResult : BaseFieldResult<IDCounterField>
    {
        public IDCounterFieldResult(IDCounterField field) : base(field)
        {
            Type = FieldTypes.Text;
        }

        public FieldTypes Type { get; }

        public string Value { get; internal set; }
    }
}
