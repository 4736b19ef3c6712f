/*
 * Base for translators that turn a field's raw posted strings into a field result.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Translators
{
    public abstract class MvcFieldValueTranslator
    {
        /// <summary>
        /// Maps a field definition to the translator that handles it.
        /// </summary>
        public delegate MvcFieldValueTranslator Locate(Field type);

        public IFieldResult Translate(string value, Field field)
        {
            // Wraps the single value in a one-element array.
            return Translate(new[] {value}, field);
        }

        public abstract IFieldResult Translate(string[] values, Field field);
    }
}
