/*
 * Copies the first posted value of an existing field into an ExistingFieldResult, with no parsing
 * or checks.
 */
using System.Linq;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;

// ReSharper disable CheckNamespace

#nullable disable

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Translators
{
    internal class ExistingFieldTranslator : MvcFieldValueTranslator<ExistingField>
    {
        public ExistingFieldTranslator()
        {
        
        }

        protected override IFieldResult<ExistingField> Translate(string[] values, ExistingField field)
        {
            // First ignores any extra values but throws when none were posted.
            return new ExistingFieldResult(field)
            {
                Value = values.First()
            };
        }
    }
}
