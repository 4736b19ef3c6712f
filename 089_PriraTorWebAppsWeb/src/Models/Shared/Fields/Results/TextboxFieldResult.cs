/*
 * Text box result built on the custom field base. Type is always Text, and besides its value it
 * holds a dictionary of attributes, as the attribute-result interface requires.
 */
using PriraTor.WebApps.Administration.Fields;
using System.Collections.Generic;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results
{
    public sealed class TextBoxFieldResult : CustomFieldResultBase, IFieldAttributeResult
    {
        public TextBoxFieldResult(CustomField field)
            : base(field)
        { }

        public override FieldTypes? Type => FieldTypes.Text;

        public string Value { get; internal set; }

        public Dictionary<string, string> Attributes { get; set; }
    }
}
