/*
 * Gives no result for an image field: Translate ignores the posted values and always returns null,
 * so callers receive null for this field type.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;

// ReSharper disable CheckNamespace

#nullable disable

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Translators
{
    public class ImageFieldTranslator : MvcFieldValueTranslator<ImageField>
    {

        public ImageFieldTranslator()
        {
            
        }

        protected override IFieldResult<ImageField> Translate(string[] values, ImageField field)
        {
            return null;
        }
    }
}
