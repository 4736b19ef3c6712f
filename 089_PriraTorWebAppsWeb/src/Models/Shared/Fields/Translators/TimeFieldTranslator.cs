/*
 * Copies a time field's one posted value unchanged into the result's Value.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;
using Serilog;
using System.Linq;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Translators
{
    public class TimeFieldTranslator : MvcFieldValueTranslator<TimeField>
    {
        private readonly ILogger _logger;

        public TimeFieldTranslator(ILogger logger)
        {
            _logger = logger;
        }

        protected override IFieldResult<TimeField> Translate(string[] values, TimeField field)
        {
            _logger.Verbose("Field is {FieldType}. Matching", field.FieldType);

            // Single throws when values is empty or has more than one entry, and no time format is
            // checked here.
            var value = values.Single();

            return new TimeFieldResult(field) { Value = value };
        }
    }
}
