/*
 * Text area result built on the custom field base; Type is always TextArea.
 */
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results
{
    public sealed class TextAreaFieldResult : CustomFieldResultBase
    {
        public TextAreaFieldResult(CustomField field)
            : base(field)
        { }

        public override FieldTypes? Type => FieldTypes.TextArea;

        public string Value { get; internal set; }
    }
}
