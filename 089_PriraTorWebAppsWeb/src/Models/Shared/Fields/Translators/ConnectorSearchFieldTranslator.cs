/*
 * Turns a connector search field's single posted JSON object into a result holding its value and
 * display text, by the same steps as the browse translator.
 */
using System.Linq;
using PriraTor.WebApps.Administration.Fields.Integration;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;
using Newtonsoft.Json.Linq;
using Serilog;

// ReSharper disable CheckNamespace

#nullable disable

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Translators
{
    internal class ConnectorSearchFieldTranslator : MvcFieldValueTranslator<ConnectorSearchField>
    {
        private readonly ILogger _logger;

        public ConnectorSearchFieldTranslator(ILogger logger)
        {
            _logger = logger;
        }

        protected override IFieldResult<ConnectorSearchField> Translate(string[] values, ConnectorSearchField field)
        {
            _logger.Verbose("Using first value");
            // Single throws unless exactly one value was posted.
            var jsonValue = values.Single();

            // Both remain empty for null or empty input, so a blank post gives two empty strings.
            string value = string.Empty;
            string display = string.Empty;

            _logger.Verbose("Converting Json Object");
            if (!string.IsNullOrEmpty(jsonValue))
            {
                // The text must be a JSON object for JObject.Parse to succeed. Its value and
                // display keys fill Value and DisplayName.
                var parsedValue = JObject.Parse(jsonValue);
                value = parsedValue["value"].ToString();
                display = parsedValue["display"].ToString();
            }

            return new ConnectorSearchFieldResult(field)
            {
                Value = value,
                DisplayName = display
            };
        }
    }
}
