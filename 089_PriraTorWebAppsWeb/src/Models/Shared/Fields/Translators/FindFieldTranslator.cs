/*
 * Turns a find field's posted JSON object into an IntegrationFindFieldResult with its value and
 * display text. Unlike the browse and connector search translators, it tolerates an empty post.
 */
using System.Linq;
using PriraTor.WebApps.Administration.Fields.Integration;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;
using PriraTor.WebApps.Util;
using Newtonsoft.Json.Linq;
using Serilog;

// ReSharper disable CheckNamespace

#nullable disable

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Translators
{
    internal class FindFieldTranslator : MvcFieldValueTranslator<IntegrationFindField>
    {
        private readonly ILogger _logger;

        public FindFieldTranslator(ILogger logger)
        {
            _logger = logger;
        }

        protected override IFieldResult<IntegrationFindField> Translate(string[] values, IntegrationFindField field)
        {
            _logger.Verbose("Using first value");
            // SingleOrDefault gives null when nothing was posted, which the check below treats as
            // blank. It still throws on more than one value.
            var jsonValue = values.SingleOrDefault();

            // Blank input leaves both empty, so the result holds two empty strings.
            string value = string.Empty;
            string display = string.Empty;

            _logger.Verbose("Converting Json Object");

            if (!jsonValue.IsNullOrWhitespace())
            {
                // The text must be a JSON object. Its value and display keys become Value and
                // DisplayName.
                var parsedValue = JObject.Parse(jsonValue);
                value = parsedValue["value"].ToString();
                display = parsedValue["display"].ToString();
            }

            return new IntegrationFindFieldResult(field)
            {
                Value = value,
                DisplayName = display
            };
        }
    }
}
