/*
 * Resolves placeholder text of the form catalogueId:fieldName to the first value of that field
 * within the matching catalogue on one ECM object. The object's catalogue fields are fetched on
 * the first accepted placeholder and cached for the instance's lifetime. Text that does not start
 * with "cA" or lacks a colon returns null so another handler can try it. A missing catalogue or
 * field is logged as a warning and also returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Params;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using PriraTor.ObjectiveEcmApi.Extensions;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Common.Placeholders
{
    class CatalogueFieldPlaceholderHandler : IPlaceholderHandler
    {
        readonly ILogger _logger;
        readonly EcmHttpClient _ecmHttpClient;
        readonly string _objectId;
        IList<ResponseCatalogueValue> _catalogueValues;
        bool _isLoaded;

        public CatalogueFieldPlaceholderHandler(ILogger logger, EcmHttpClient ecm_http_client, string object_id)
        {
            _logger = logger;
            _ecmHttpClient = ecm_http_client;
            _objectId = object_id;
        }

        public PlaceholderValue? GetValue(string placeholder_text)
        {
            if (!placeholder_text.StartsWith("cA") || !placeholder_text.Contains(":")) return null;

            // Only the first two segments are used, so "cA1:Title:x" looks up field "Title" and
            // ignores the rest.
            var parts = placeholder_text.Split(':');
            var catalogue_id = parts[0];
            var field_name = parts[1];

            if (!_isLoaded)
            {
                _logger.LogDebug("Looking up catalogue values. ObjectId={Id}", _objectId);

                var options = new GetResourceOptions()
                {
                    Expand = new[]
                    {
                        "fields",
                        "fields.fieldValues.field"
                    }
                };

                // Blocks on the async request. The expand list asks for the fields and each
                // value's field definition, which the name comparison below reads.
                var resource_info = _ecmHttpClient.GetObjectByIdAsync(_objectId, options).GetAwaiter().GetResult();
                _catalogueValues = ((ResponseCatalogueableObject)resource_info).Fields!;
                _isLoaded = true;
            }

            var catalogue_value = _catalogueValues.FirstOrDefault(x => x.Catalogue!.Id == catalogue_id);
            if (catalogue_value == null)
            {
                _logger.LogWarning("Could not find catalogue on object. CatalogueId={CatalogueId}, ObjectId={ObjectId}", catalogue_id, _objectId);
                return null;
            }

            if (catalogue_value.FieldValues != null)
            {
                foreach (var field_value in catalogue_value.FieldValues)
                {
                    // The name match ignores case under the current culture, and the first match
                    // wins. A field with no values still returns a PlaceholderValue holding null,
                    // which stops the replacer's search.
                    if (string.Equals(field_value.Field.GetName(), field_name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        var result = field_value?.Values?.FirstOrDefault()?.Value;
                        return new PlaceholderValue(result);
                    }
                }
            }
            _logger.LogWarning("Could not find value for field. FieldName={FieldName}, CatalogueId={CatalogueId}, ObjectId={ObjectId}", field_name, catalogue_id, _objectId);
            return null;
        }
    }
}
