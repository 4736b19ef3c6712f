/*
 * Parses a date field's single posted string with the field's configured format. It returns both
 * the parsed DateTime and a text form: round-trip ISO 8601 text on success, the raw input
 * otherwise.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;
using Serilog;
using System;
using System.Globalization;
using System.Linq;

// ReSharper disable CheckNamespace

#nullable disable

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Translators
{
    public class DateFieldTranslator : MvcFieldValueTranslator<DateField>
    {
        private readonly ILogger _logger;

        public DateFieldTranslator(ILogger logger)
        {
            _logger = logger;
        }

        protected override IFieldResult<DateField> Translate(string[] values, DateField field)
        {
            _logger.Verbose("Field is {FieldType}. Matching", field.FieldType);
            var stringValue = values.Single();
            DateTime? value = default;
            
            // Null, empty or whitespace input skips parsing, leaving Value null and TextValue as
            // it was posted.
            if (!string.IsNullOrWhiteSpace(stringValue))
            {
                // Change lowercase month for uppercase month as lowercase is valid in our format but not in dotnet
                var format = field.Format.Replace('m', 'M'); 

                _logger.Debug($"Attempting to parse Date value {stringValue} using invariant culture with format {format}");
                // Parsing is exact and culture-invariant. A format of dd/mm/yyyy becomes
                // dd/MM/yyyy, and input that does not match it leaves value null while TextValue
                // keeps the raw string.
                value = DateTime.TryParseExact(stringValue, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out var result) ? result : value;
                if (value.HasValue)
                {
                    DateTime edm = value.Value;
                    // Rebuilding from Ticks gives a DateTime of Unspecified kind, so the o format
                    // writes the date and time with seven fractional digits and no offset or Z.
                    edm = new DateTime(edm.Ticks);
                    stringValue = edm.ToString("o");
                }

            }

            return new DateFieldResult(field)
            {
                Value = value,
                TextValue = stringValue
            };
        }
    }
}
