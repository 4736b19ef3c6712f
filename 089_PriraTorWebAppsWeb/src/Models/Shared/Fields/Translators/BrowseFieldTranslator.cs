/*
 * Reads a browse field's one posted value as a JSON object and splits it into the stored value and
 * the text shown for it.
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
    internal class BrowseFieldTranslator : MvcFieldValueTranslator<BrowseField>
    {
        private readonly ILogger _logger;

        public BrowseFieldTranslator(ILogger logger)
        {
            _logger = logger;
        }

        protected override IFieldResult<BrowseField> Translate(string[] values, BrowseField field)
        {
            _logger.Verbose("Using first value");
            // Single requires exactly one posted element and throws on zero or several.
            var jsonValue = values.Single();

            // Both stay empty when the posted text is null or empty, so a blank field yields a
            // result with two empty strings.
            string value = string.Empty;
            string display = string.Empty;

            _logger.Verbose("Converting Json Object") ;
            if(!string.IsNullOrEmpty(jsonValue))
            {                         
                // JObject.Parse throws for text that is not a JSON object. Both keys are then
                // read, e.g. {"value":"42","display":"Item"} gives Value 42 and DisplayName Item.
                var parsedValue = JObject.Parse(jsonValue);
                value = parsedValue["value"].ToString();
                display =parsedValue["display"].ToString();
            }
            
            return new BrowseFieldResult(field)
            {
                Value = value,
                DisplayName = display
            };
        }
    }
}
