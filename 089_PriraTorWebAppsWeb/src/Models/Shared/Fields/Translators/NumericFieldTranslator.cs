/*
 * Copies a numeric field's one posted value unchanged into the result's Value.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;
using Serilog;
using System.Linq;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Translators
{
    public class NumericFieldTranslator : MvcFieldValueTranslator<NumericField>
    {
        private readonly ILogger _logger;

        public NumericFieldTranslator(ILogger logger)
        {
            _logger = logger;
        }

        protected override IFieldResult<NumericField> Translate(string[] values, NumericField field)
        {
            _logger.Verbose("Field is {FieldType}. Matching", field.FieldType);

            // Single throws when values is empty or has more than one entry. No parsing or range
            // check happens here, so non-numeric text passes through as is.
            var value = values.Single();

            return new NumericFieldResult(field) { Value = value };
        }
    }
}
