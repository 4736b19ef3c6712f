/*
 * Parses a viewer selector's first posted value as a JSON object that needs a "value" property and
 * may have an "attributes" map. Invalid JSON and a missing "value" both produce an empty result,
 * which is logged rather than thrown. Only JsonReaderException is caught, so other failures still
 * propagate.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;
using System.Linq;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Translators
{
    public class ViewerSelectorFieldTranslator : MvcFieldValueTranslator<ViewerSelectorField>
    {
        private readonly ILogger _logger;

        public ViewerSelectorFieldTranslator(ILogger logger)
        {
            _logger = logger;
        }

        protected override IFieldResult<ViewerSelectorField> Translate(string[] values, ViewerSelectorField field)
        {
            _logger.Verbose("Field is {FieldType}. Matching", field.FieldType);

            var rawValue = values.FirstOrDefault();
            JObject obj;
            try
            {
                obj = JObject.Parse(rawValue);
            }
            catch (JsonReaderException ex)
            {
                _logger.Error(ex, "Failed to deserialise input value. Returning empty result");
                return new ViewerSelectorResult(field);
            }

            if (!obj.ContainsKey("value"))
            {
                _logger.Warning("Malformed viewer selector field. Returning null");
                return new ViewerSelectorResult(field);
            }

            Dictionary<string, string> attributes = null;
            if (obj.TryGetValue("attributes", out var arrayValue))
            {
                // The attributes must be a flat object of strings, for example
                // {"value":"x","attributes":{"role":"admin"}} gives role → admin.
                attributes = arrayValue.ToObject<Dictionary<string, string>>();
            }

            return new ViewerSelectorResult(field)
            {
                Value = obj["value"]?.ToString(),
                Attributes = attributes
            };
        }
    }
}
