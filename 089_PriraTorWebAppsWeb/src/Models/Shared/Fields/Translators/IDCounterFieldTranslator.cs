/*
 * Passes an ID counter field's single posted value through as text, turning a null value into an
 * empty string.
 */
using System.Linq;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;
using Serilog;

// ReSharper disable CheckNamespace

#nullable disable

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Translators
{
    internal class IDCounterFieldTranslator : MvcFieldValueTranslator<IDCounterField>
    {
        private readonly ILogger _logger;

        public IDCounterFieldTranslator(ILogger logger)
        {
            _logger = logger;
        }

        protected override IFieldResult<IDCounterField> Translate(string[] values, IDCounterField field)
        {
            _logger.Verbose("Getting first value");
            // Single throws on zero or several posted values.
            var v = values.Single();

            var value = string.Empty;

            // Null becomes string.Empty, so the result never holds null. Any non-empty text,
            // whitespace included, is kept as it is.
            if (!string.IsNullOrEmpty(v))
            {
                value = v;
            }

            return new IDCounterFieldResult(field)
            {
                Value = value
            };
        }
    }
}
