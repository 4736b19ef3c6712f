/*
 * Radio result built on the custom field base; it holds the one chosen value as a string.
 */
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results
{
    public sealed class RadioFieldResult : CustomFieldResultBase
    {
        public RadioFieldResult(CustomField field)
            : base(field)
        { }

        public override FieldTypes? Type => FieldTypes.Radio;

        public string Value { get; internal set; }
    }
}
