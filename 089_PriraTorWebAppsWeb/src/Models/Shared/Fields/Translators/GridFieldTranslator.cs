/*
 * Rebuilds a grid field from one posted JSON array in which each element is an object for one row.
 * Each configured column's entry in a row is handed to the translator that the injected locate
 * delegate returns for that column. GetRows and GetColumns produce rows and cells lazily, and
 * Translate forces them into arrays inside a try block. As a result, a failure in any nested
 * column translation surfaces as an MvcFieldTranslationException carrying the field and the raw
 * input. Cell results that accept attributes also receive a string dictionary read from a sibling
 * -attributes key in the same row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;

// ReSharper disable CheckNamespace

#nullable disable

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Translators
{

    public class GridFieldTranslator : MvcFieldValueTranslator<GridField>
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Delegate that maps a column's field definition to the translator for its type. This is
        /// how each cell reuses the other translators.
        /// </summary>
        private readonly MvcFieldValueTranslator.Locate _translator;

        public GridFieldTranslator(ILogger logger, MvcFieldValueTranslator.Locate translator)
        {
            _logger = logger;
            _translator = translator;
        }

        protected override IFieldResult<GridField> Translate(string[] values, GridField field)
        {
            _logger.Verbose("Loading in the single entry provided.");
            var serialisedValue = values.Single();

            _logger.Verbose("Single value collected. Processing value as JSON object");
            JArray parsedValue;
            // A null or empty post means a grid with no rows, not an error.
            if (string.IsNullOrEmpty(serialisedValue))
            {
                return new GridFieldResult(field)
                {
                    Rows = Array.Empty<GridFieldRow>()
                };
            }

            try
            {
                parsedValue = JArray.Parse(serialisedValue);
                _logger.Verbose("Object successfully parsed");
            }
            catch (Exception ex)
            {
                _logger.Debug("Provided object is not valid. Deserialisation failed");
                // A value that is not a JSON array, such as a single object, is reported with the
                // raw text attached.
                throw new MvcFieldTranslationException("Failed to recover JSON from grid field input", ex, field, serialisedValue);
            }

            try
            {
                // ToArray runs the lazy GetRows iteration here, inside the try. Without it, the
                // exceptions would escape later, unwrapped, whenever the rows were enumerated. An
                // invalid-row MvcFieldTranslationException thrown by GetRows is also caught here
                // and wrapped inside a second one.
                return new GridFieldResult(field)
                {
                    Rows = GetRows(field, parsedValue).ToArray()
                };
            }
            catch (Exception ex)
            {
                _logger.Debug("Caught exception in row construction. Wrapping");
                throw new MvcFieldTranslationException("Failed to create Grid result", ex, field, serialisedValue);
            }
        }

        /// <summary>
        /// Yields one GridFieldRow per array element, in array order. The first element that is not
        /// a JSON object, e.g. a number or a nested array, stops the iteration with an exception.
        /// </summary>
        private IEnumerable<GridFieldRow> GetRows(GridField field, JArray array)
        {
            _logger.Verbose("Iterating array tokens to collect grid rows");
           foreach (var t in array)
           {
               _logger.Verbose("{ToString}", t.ToString());
                if(!(t is JObject jo))
                {
                    _logger.Debug("Invalid token type. Throwing");
                    _logger.Verbose("Token type: {Type}", t.Type);
                    throw new MvcFieldTranslationException("Grid row is not serialised as a valid JSON object", field,  t.ToString());
                }

                // Columns is forced with ToArray as well, so each row's cells are translated while
                // the row is built.
                var row = new GridFieldRow
                {
                    Columns = GetColumns(field, jo).ToArray()
                };

                yield return row;
            }
        }

        /// <summary>
        /// Walks the grid's configured columns, not the JSON keys, so cells come out in column
        /// order and extra keys in the row are ignored. A column with no key is only logged and
        /// skipped, which makes that row's array shorter than field.Columns.
        /// </summary>
        private IEnumerable<IFieldResult> GetColumns(GridField field, JObject jObject)
        {
            foreach (var column in field.Columns)
            {
                var element = jObject.Property(column.FieldName)?.Value;

                if (element == null)
                {
                    _logger.Debug("Column value is missing from grid form value. Column: {FieldName}",  column.FieldName);
                }
                else if (element.Type == JTokenType.Array)
                {
                    // A JSON array cell is passed on as all its elements converted to strings.
                    IEnumerable<string> values = (element as JArray)?.Values<string>() ?? Enumerable.Empty<string>();
                    var mvc = _translator(column).Translate(values.ToArray(), column);
                    // The return value is not needed, because the attributes are set on mvc
                    // itself.
                    ParseAttributes(jObject, column, mvc);
                    yield return mvc;
                }
                else
                {
                    // Any other token is converted to one string and passed on as a single value.
                    var mvc = _translator(column).Translate(element.Value<string>(), column);
                    ParseAttributes(jObject, column, mvc);
                    yield return mvc;
                }
            }
        }

        /// <summary>
        /// Only results implementing IFieldAttributeResult are changed; any other result comes back
        /// untouched. The attributes sit under the column name plus -attributes, as JSON text
        /// inside a string. For example, a Colour column's Colour-attributes key holding the text
        /// {"size":"L"} gives Attributes with size mapped to L.
        /// </summary>
        private IFieldResult ParseAttributes(JObject jObject, Field field, IFieldResult result)
        {
            if (!(result is IFieldAttributeResult))
            {
                return result;
            }
            
            if (jObject.Property(field.FieldName + "-attributes")?.Value != null)
            {
                var attributeJToken = jObject.Property(field.FieldName + "-attributes")?.Value;
                // The string is deserialised a second time. Only a JSON object replaces
                // Attributes, while null, arrays or scalars leave it as it was.
                var attributeObject = JsonConvert.DeserializeObject(attributeJToken.Value<string>());
                if (attributeObject != null)
                {
                    if (attributeObject is JObject jattObject)
                    {
                        ((result as IFieldAttributeResult).Attributes) =
                            jattObject.ToObject<Dictionary<string, string>>();
                    }
                }
            }
            
            return result;
        }
    }
}
