/*
 * Reads an upload field's single posted value as a JSON array and returns its elements as the
 * result's file list. Blank or whitespace-only input gives an empty list rather than a parse
 * error.
 */
using System;
using System.Linq;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;
using Newtonsoft.Json.Linq;
using Serilog;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Translators
{
    class UploadFieldTranslator : MvcFieldValueTranslator<UploadField>
    {
        private readonly ILogger _logger;

        public UploadFieldTranslator(ILogger logger)
        {
            _logger = logger;
        }
        protected override IFieldResult<UploadField> Translate(string[] values, UploadField field)
        {
            _logger.Verbose("Getting first value");

            // Single throws when values is empty or holds more than one entry.
            var value = values.Single();

            _logger.Verbose("Parsing recovered value from JSON Array");
            var jObject =
                string.IsNullOrWhiteSpace(value) ?
                new JArray() :
                JArray.Parse(value) ?? throw new ArgumentException("Value was not a valid JSON array", nameof(values));

            // Each element is read as a string, so ["a.pdf","b.png"] gives two entries.
            return new UploadFieldResult(field) { Files = jObject.Select(t => t.Value<string>()).ToArray() };
        }
    }
}
