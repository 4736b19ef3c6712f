/*
 * Turns a posted grid value, a JSON array of row objects, into a lookup grid result whose rows
 * hold one translated result per configured column. Translate takes the single raw string and
 * returns an empty row set when it is null or empty. Otherwise it parses the string as a JArray
 * and wraps any parse failure in MvcFieldTranslationException. GetRows then walks each array
 * token, and GetColumns matches each column definition to the JSON property of the same name,
 * handing that property to the translator found through the injected Locate delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;
using Newtonsoft.Json.Linq;
using Serilog;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Translators
{
    public class LookupGridFieldTranslator : MvcFieldValueTranslator<LookupGridField>
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Called once per column per row to find the translator for that column's field
        /// definition.
        /// </summary>
        private readonly Locate _translator;

        public LookupGridFieldTranslator(ILogger logger, Locate translator)
        {
            _logger = logger;
            _translator = translator;
        }

        protected override IFieldResult<LookupGridField> Translate(string[] values, LookupGridField field)
        {
            _logger.Verbose("Loading in the single entry provided.");
            // Single throws when values is empty or holds more than one entry, and that exception
            // is not wrapped because it happens before either try block.
            var raw = values.Single();

            _logger.Verbose("Single value collected. Processing value as JSON object");
            JArray array;
            if (string.IsNullOrEmpty(raw))
            {
                // An absent value yields zero rows rather than an error.
                return new LookupGridFieldResult(field) {Rows = new GridFieldRow[0]};
            }

            try
            {
                // JArray.Parse rejects malformed text and JSON that is not an array, such as "{}";
                // either failure is rethrown with the raw string attached.
                array = JArray.Parse(raw);
                _logger.Verbose("Object successfully parsed");
            }
            catch (Exception ex)
            {
                _logger.Debug("Provided object is not valid. Deserialisation failed");

                throw new MvcFieldTranslationException("Failed to recover JSON from grid field input", ex, field, raw);
            }

            try
            {
                // GetRows and GetColumns are lazy iterators, so ToArray is where they actually
                // run; their exceptions, including the MvcFieldTranslationException thrown in
                // GetRows, are caught and wrapped again here with the raw input.
                return new LookupGridFieldResult(field) {Rows = GetRows(field, array).ToArray()};
            }
            catch (Exception ex)
            {
                _logger.Debug("Caught exception in row construction. Wrapping");
                throw new MvcFieldTranslationException("Failed to create Grid result", ex, field, raw);
            }
        }

        private IEnumerable<GridFieldRow> GetRows(LookupGridField field, JArray array)
        {
            _logger.Verbose("Iterating array tokens to collect grid rows");

            foreach (var token in array)
            {
                _logger.Verbose("{ToString}", token.ToString());
                // Every array element must be a JSON object; an input such as [1] throws at the
                // first element.
                if (!(token is JObject obj))
                {
                    _logger.Debug("Invalid token type. Throwing");
                    _logger.Verbose("Token type: {Type}", token.Type);

                    throw new MvcFieldTranslationException(
                        "Grid row is not serialised as a valid JSON object", field, token.ToString());
                }

                var row = new GridFieldRow() {Columns = GetColumns(field, obj).ToArray()};
                yield return row;
            }
        }

        private IEnumerable<IFieldResult> GetColumns(LookupGridField field, JObject jObject)
        {
            foreach (var column in field.Columns)
            {
                // A property that is absent is skipped with a warning, so a row's Columns can be
                // shorter than field.Columns, and positions then no longer line up with column
                // indexes.
                var jToken = jObject.Property(column.FieldName)?.Value;
                if (jToken == null)
                {
                    _logger.Warning("Column value is missing from grid form value. Column: {FieldName}",
                        column.FieldName);
                    continue;
                }

                // An array value is passed to the column translator as several values, so
                // {"Tags":["a","b"]} gives { "a", "b" }; a scalar goes through the single-string
                // overload as a one-element array.
                if (jToken.Type == JTokenType.Array)
                {
                    var details = (jToken as JArray)?.Values<string>() ?? Enumerable.Empty<string>();
                    yield return _translator(column).Translate(details.ToArray(), column);
                    continue;
                }
                yield return _translator(column).Translate(jToken.Value<string>(), column);
            }
        }
    }
}
