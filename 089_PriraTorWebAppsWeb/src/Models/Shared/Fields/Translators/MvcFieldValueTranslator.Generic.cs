using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Translators
{
    /// <summary>
    /// Translator for one kind of field: the untyped call hands the field on as that kind.
    /// </summary>
    public abstract class MvcFieldValueTranslator<TField> : MvcFieldValueTranslator where TField : Field
    {
        public override IFieldResult Translate(string[] values, Field field)
        {
            return Translate(values, (TField) field);
        }

        protected abstract IFieldResult<TField> Translate(string[] values, TField field);
    }
}
