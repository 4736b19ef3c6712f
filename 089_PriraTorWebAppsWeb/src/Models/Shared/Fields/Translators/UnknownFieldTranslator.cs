/*
 * Translates any field by copying its name, display name and all raw values unchanged into an
 * UnknownFieldResult, with no parsing.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Translators
{
    class UnknownFieldTranslator : MvcFieldValueTranslator
    {
        public override IFieldResult Translate(string[] values, Field field)
        {
            return new UnknownFieldResult(field.FieldName, field.DisplayName, values);
        }
    }
}
