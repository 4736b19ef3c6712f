/*
 * Wraps the one posted value of an external API field in an ExternalApiFieldResult as a raw
 * string.
 */
using System.Linq;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;
using Serilog;

// ReSharper disable CheckNamespace

#nullable disable

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Translators
{

    public class ExternalApiFieldTranslator : MvcFieldValueTranslator<ExternalApiField>
    {
        private readonly ILogger _logger;

        public ExternalApiFieldTranslator(ILogger logger)
        {
            _logger = logger;
        }

        protected override IFieldResult<ExternalApiField> Translate(string[] values, ExternalApiField field)
        {
            _logger.Verbose("Field is {FieldType}. Matching", field.FieldType);
            // Single fails on zero or several values instead of choosing one.
            var value = values.Single();

            return new ExternalApiFieldResult(field)
            {
                Value = value
            };
        }
    }
}
