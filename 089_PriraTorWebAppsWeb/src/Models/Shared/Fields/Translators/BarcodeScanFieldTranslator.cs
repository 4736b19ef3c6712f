/*
 * Turns the posted values of a barcode scan field into a BarcodeScanFieldResult that holds the one
 * raw string, unchanged.
 */
using System;
using System.Linq;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;
using Serilog;

// ReSharper disable CheckNamespace

#nullable disable

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Translators
{

    public class BarcodeScanFieldTranslator : MvcFieldValueTranslator<BarcodeScanField>
    {
        private readonly ILogger _logger;

        public BarcodeScanFieldTranslator(ILogger logger)
        {
            _logger = logger;
        }

        protected override IFieldResult<BarcodeScanField> Translate(string[] values, BarcodeScanField field)
        {
            _logger.Verbose("Field is {FieldType}. Matching", field.FieldType);
            // Single throws unless exactly one value was posted, so an empty or repeated entry
            // fails here rather than one being picked. A null or empty string passes through as it
            // is.
            var value = values.Single();
            
            return new BarcodeScanFieldResult(field)
            {
                Value = value
            };
        }
    }
}
