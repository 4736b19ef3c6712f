/*
 * Turns submitted form results into a metadata collection by pairing each form field with the
 * result whose Id equals the field's FieldName. ParseFieldResults calls extractFields, which
 * decides which fields to walk, and extractFieldValue finds each field's result and passes the
 * pair to metadataGenerator. metadataGenerator switches on the result's runtime type and builds a
 * single-value, collection or object metadata item. Grid results recurse through getRowMetadata,
 * which runs metadataGenerator on every cell against the grid's column definitions. A field with
 * no result, an empty result or an unsupported result type yields null and is left out of the
 * top-level collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Web.Models.Shared.Fields.Translators;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results;

internal class FieldResultConverter : IFieldResultConverter
{
    /// <summary>
    /// Used only by the default branch of metadataGenerator, to warn when a result type has no
    /// conversion.
    /// </summary>
    private readonly ILogger _logger = Log.ForContext<FieldResultConverter>();

    /// <summary>
    /// All conversion runs synchronously before the already-completed task is returned, and the
    /// token is never consulted. ToList forces the sequence from extractFields, which is lazy when
    /// page separators exist, so every item is built and every exception is thrown inside this
    /// call.
    /// </summary>
    public Task<IMetadataCollection> ParseFieldResults(IEnumerable<IFieldResult> results,
                                                       IEnumerable<Field> fields,
                                                       CancellationToken ct)
    {
        return Task.FromResult<IMetadataCollection>(new MetadataCollection(extractFields(fields, results).ToList()));
    }

    /// <summary>
    /// Returns null for a missing result, for EmptyResult and for unsupported types. extractFields
    /// drops those nulls, but getRowMetadata adds whatever comes back. Most branches key the item
    /// by field.FieldName and set Name to field.DisplayName, and the exceptions to that are noted
    /// per branch.
    /// </summary>
    private IMetaDataItem metadataGenerator(Field field, IFieldResult result)
    {
        IMetaDataItem ret = null;
        if (result != null)
        {
            switch (result)
            {
                // Each checked value becomes a child item keyed "value", so a box with "a" and "b"
                // checked yields a collection holding two "value" children.
                case CheckBoxFieldResult c:
                    ret = new CollectionMetadataItem(
                                                     field.FieldName,
                                                     c.Values.Select(v => new SingleMetadataItem("value", null, null) { Value = v})) { Name = field.DisplayName };
                    break;
                case MultiSelectFieldResult c:
                    ret = new CollectionMetadataItem(
                                                     field.FieldName,
                                                     c.Values.Select(v => new SingleMetadataItem("value", null, null) { Value = v}))
                          {
                              Name = field.DisplayName
                          };
                    break;
                case RadioFieldResult c:

                    ret = new SingleMetadataItem(field.FieldName, null, null) { Name = field.DisplayName, Value = c.Value };
                    break;
                case RatingFieldResult c:

                    ret = new SingleMetadataItem(field.FieldName, null, null) { Name = field.DisplayName, Value = c.Value };
                    break;
                case TextBoxFieldResult c:

                    // Attribute keys are compared case-insensitively under the current culture and
                    // the first occurrence wins, so keys "Color" then "color" keep only the first
                    // one's value.
                    var attributes = new Dictionary<string, IMetaDataItemAttribute>(StringComparer.CurrentCultureIgnoreCase);
                    if (c.Attributes != null)
                    {
                        foreach (var attribute in c.Attributes)
                        {
                            if (!attributes.ContainsKey(attribute.Key))
                            {
                                attributes[attribute.Key] = new MetaDataItemAttribute(attribute.Key, attribute.Value);
                            }
                        }
                    }

                    ret = new SingleMetadataItem(field.FieldName, null, null)
                          {
                              Name = field.DisplayName, 
                              Value = c.Value,
                              Attributes = attributes.Values.ToArray()
                          };
                    break;
                case TextAreaFieldResult c:

                    ret = new SingleMetadataItem(field.FieldName, null, null) { Name = field.DisplayName, Value = c.Value };
                    break;
                case UploadFieldResult c:

                    // Each uploaded file entry becomes a child keyed "value", the same shape as
                    // the checkbox and multi-select branches.
                    var col = c.Files.Select(v => new SingleMetadataItem("value", null, null) { Value = v});
                    ret = new CollectionMetadataItem(field.FieldName, col) { Name = field.DisplayName };
                    break;
                case DropDownFieldResult c:

                    ret = new SingleMetadataItem(field.FieldName, null, null) { Name = field.DisplayName, Value = c.Value };
                    break;
                case GridFieldResult c:

                    // The collection starts empty and gets one object per row. Row numbers start
                    // at 1, so three rows become "row_1", "row_2" and "row_3". The cast throws
                    // InvalidCastException when the paired field is not a GridField.
                    ret = new CollectionMetadataItem(field.FieldName, null)
                          {
                              Name = field.DisplayName
                          };
                    var rowCount = 1;
                    foreach (var dto in c.Rows)
                    {
                        ((CollectionMetadataItem)ret).Add(getRowMetadata(dto, (GridField)field, rowCount));
                        rowCount++;
                    }

                    break;
                case LookupGridFieldResult c:

                    // Same row numbering as the grid branch, but the cast requires a
                    // LookupGridField definition.
                    ret = new CollectionMetadataItem(field.FieldName, null) { Name = field.DisplayName};
                    var gridRowCount = 1;
                    foreach (var dto in c.Rows)
                    {
                        ((CollectionMetadataItem)ret).Add(getRowMetadata(dto, (LookupGridField)field, gridRowCount));
                        gridRowCount++;
                    }

                    break;
                case CustomDateFieldResult c:

                    // A present date is written with the current culture's short date pattern "d".
                    // Otherwise the raw TextValue is kept.
                    ret = new SingleMetadataItem(field.FieldName, null, null)
                          {
                              Name = field.DisplayName,
                              Value = c.Value?.ToString("d") ?? c.TextValue,
                          };
                    break;
                case DateFieldResult c:

                    var dateField = field as DateField;
                    // In .NET custom formats lowercase 'm' means minutes and 'M' means month, so
                    // "dd/mm/yyyy" becomes "dd/MM/yyyy". When the field is not a DateField, format
                    // stays null and the culture's "d" pattern is used.
                    var format = dateField?.Format.Replace('m', 'M');
                    ret = new SingleMetadataItem(field.FieldName, null, null)
                          {
                              Name = field.DisplayName,
                              Value = c.Value?.ToString(format ?? "d") ?? c.TextValue,
                          };
                    break;
                case SignatureFieldResult c:

                    // Attributes uses a collection initializer, which calls Add on the collection
                    // the item already holds instead of assigning a new one. The value is the data
                    // URL and the path goes into a "path" attribute.
                    ret = new SingleMetadataItem(field.FieldName, null, null)
                          {
                              Name = field.DisplayName,
                              Attributes = {new MetaDataItemAttribute("path", c.Path)},
                              Value = c.DataUrl
                          };
                    break;
                case LookupFieldResult c:

                    // Multi-value lookups become a collection of "value" children. Single-value
                    // lookups get a "display" attribute only when DisplayName is non-empty.
                    if (c.Values != null)
                    {
                        ret = new CollectionMetadataItem(field.FieldName,
                                                         c.Values.Select(v => new SingleMetadataItem("value", null, null) { Value = v}))
                              {
                                  Name = field.DisplayName
                              };
                    }
                    else
                    {
                        ret = new SingleMetadataItem(field.FieldName, null, null)
                              {
                                  Name = field.DisplayName,
                                  Value = c.Value,
                                  Attributes = string.IsNullOrEmpty(c.DisplayName)
                                                   ? new List<IMetaDataItemAttribute>()
                                                   : new List<IMetaDataItemAttribute>
                                                     {
                                                         new MetaDataItemAttribute("display", c.DisplayName),
                                                     }
                              };
                    }

                    break;
                case BrowseFieldResult c:

                    // Unlike the lookup branch, a "display" attribute is always attached here,
                    // even when DisplayName is null or empty. The connector search and integration
                    // find branches below have the same shape.
                    ret = new SingleMetadataItem(field.FieldName, null, null)
                          {
                              Name = field.DisplayName,
                              Value = c.Value,
                              Attributes = new List<IMetaDataItemAttribute>
                                           {
                                               new MetaDataItemAttribute("display", c.DisplayName),
                                           }
                          };
                    break;
                case ConnectorSearchFieldResult c:

                    ret = new SingleMetadataItem(field.FieldName, null, null)
                          {
                              Name = field.DisplayName,
                              Value = c.Value,
                              Attributes = new List<IMetaDataItemAttribute>
                                           {
                                               new MetaDataItemAttribute("display", c.DisplayName),
                                           }
                          };
                    break;
                case IntegrationFindFieldResult c:

                    ret = new SingleMetadataItem(field.FieldName, null, null)
                          {
                              Name = field.DisplayName,
                              Value = c.Value,
                              Attributes = new List<IMetaDataItemAttribute>
                                           {
                                               new MetaDataItemAttribute("display", c.DisplayName),
                                           }
                          };
                    break;
                case ConnectorLookupFieldResult c:

                    // "display" is seeded before the incoming attributes are copied, so an
                    // incoming key such as "Display" or "DISPLAY" is ignored because the check is
                    // case-insensitive.
                    var cattributes = new Dictionary<string, IMetaDataItemAttribute>(StringComparer.CurrentCultureIgnoreCase)
                                      {
                                          ["display"] = new MetaDataItemAttribute("display", c.Display)
                                      };
                    if (c.Attributes != null)
                    {
                        foreach (var attribute in c.Attributes)
                        {
                            if (!cattributes.ContainsKey(attribute.Key))
                            {
                                cattributes[attribute.Key] = new MetaDataItemAttribute(attribute.Key, attribute.Value);
                            }
                        }
                    }

                    ret = new SingleMetadataItem(field.FieldName, null, null)
                          {
                              Name = field.DisplayName,
                              Value = c.Value,
                              Attributes = cattributes.Values.ToArray()
                          };
                    break;
                case ExistingFieldResult c:

                    // Here and in the next two branches Name is set to FieldName rather than
                    // DisplayName.
                    ret = new SingleMetadataItem(field.FieldName, null, null)
                          {
                              Name = field.FieldName, Value = c.Value
                          };
                    break;
                case UserInfoFieldResult c:

                    ret = new SingleMetadataItem(field.FieldName, null, null)
                          {
                              Name = field.FieldName, Value = c.Value
                          };
                    break;
                case IDCounterFieldResult c:

                    ret = new SingleMetadataItem(field.FieldName, null, null)
                          {
                              Name = field.FieldName, Value = c.Value
                          };
                    break;
                case PaymentFieldResult c:

                    // Data is passed through only if it already is an IMetaDataItem. Otherwise
                    // `as` yields null and the field is dropped at the top level. The item keeps
                    // its own key rather than field.FieldName.
                    ret = c.Data as IMetaDataItem;
                    break;
                case UnknownFieldResult c:

                    // Zero or one value gives a single item, whose Value is null when the array is
                    // empty. Two or more values give a collection of "value" children. Neither
                    // shape sets Name.
                    if (c.Values.Length < 2)
                    {
                        ret = new SingleMetadataItem(field.FieldName, null, null)
                              {Value = c.Values.FirstOrDefault()};
                    }
                    else
                    {
                        ret =
                            new CollectionMetadataItem(field.FieldName, c.Values.Select(s => new SingleMetadataItem("value", null, null) { Value = s}));
                    }

                    break;
                case NumericFieldResult c:

                    ret = new SingleMetadataItem(field.FieldName, null, null)
                          {
                              Name = field.DisplayName, Value = c.Value
                          };
                    break;
                case TimeFieldResult c:

                    ret = new SingleMetadataItem(field.FieldName, null, null)
                          {
                              Name = field.DisplayName, Value = c.Value
                          };
                    break;
                case ClassificationInfoFieldResult c:

                    // Builds an object with eight fixed children: a label and a score for each of
                    // the selected, primary, secondary and tertiary classifications. Each value
                    // goes in through the constructor's second argument rather than the Value
                    // property.
                    ret = new ObjectMetadataItem(field.FieldName) { Name = field.DisplayName };

                    (ret as ObjectMetadataItem).Add(new SingleMetadataItem("selectedClassification", c.SelectedClassification, null));
                    (ret as ObjectMetadataItem).Add(new SingleMetadataItem("selectedClassificationScore", c.SelectedClassificationScore, null));

                    (ret as ObjectMetadataItem).Add(new SingleMetadataItem("primaryClassification", c.PrimaryClassification, null));
                    (ret as ObjectMetadataItem).Add(new SingleMetadataItem("primaryClassificationScore", c.PrimaryClassificationScore, null));

                    (ret as ObjectMetadataItem).Add(new SingleMetadataItem("secondaryClassification", c.SecondaryClassification, null));
                    (ret as ObjectMetadataItem).Add(new SingleMetadataItem("secondaryClassificationScore", c.SecondaryClassificationScore, null));

                    (ret as ObjectMetadataItem).Add(new SingleMetadataItem("tertiaryClassification", c.TertiaryClassification, null));
                    (ret as ObjectMetadataItem).Add(new SingleMetadataItem("tertiaryClassificationScore", c.TertiaryClassificationScore, null));

                    break;
                case BarcodeScanFieldResult c:

                    ret = new SingleMetadataItem(field.FieldName, null, null) { Name = field.DisplayName, Value = c.Value };
                    break;
                case ExternalApiFieldResult c:

                    // The raw string is the default result. It is replaced only when the text
                    // parses as JSON: an object or array gets a structured item, and any other
                    // token gets its string form.
                    ret = new SingleMetadataItem(field.FieldName, null, null) { Name = field.DisplayName, Value = c.Value };
                    
                    if (!string.IsNullOrEmpty(c.Value))
                    {
                        JToken token;
                        try
                        {
                            token = JToken.Parse(c.Value);
                        }
                        catch (JsonReaderException)
                        {
                            // This break leaves the switch, so text that is not valid JSON keeps
                            // the raw-string item built above.
                            break;
                        }

                        if (token is JObject)
                        {
                            // One child per top-level property, each value turned to text by
                            // ToString. For {"a":1,"b":{"c":2}}, child "a" is "1" and child "b"
                            // holds the nested object as JSON text. This object item has no Name.
                            ret = new ObjectMetadataItem(field.FieldName);

                            var jObject = (JObject)token;
                            foreach (var jProperty in jObject)
                            {
                                (ret as ObjectMetadataItem).Add(new SingleMetadataItem(jProperty.Key, jProperty.Value?.ToString(), null));
                            }

                            break;
                        }

                        if (token is JArray)
                        {                            
                            // Elements are keyed by their zero-based position, so ["x","y"] yields
                            // children "0"="x" and "1"="y".
                            ret = new ObjectMetadataItem(field.FieldName);

                            var jArray = (JArray)token;

                            var count = 0;
                            foreach (var jProperty in jArray)
                            {
                                (ret as ObjectMetadataItem).Add(new SingleMetadataItem(count.ToString(), jProperty?.ToString(), null));

                                count++;
                            }

                            break;
                        }

                        // Reached only for scalar JSON. "42" stays "42", and the JSON string
                        // "\"abc\"" becomes abc without quotes, because JValue.ToString returns
                        // the underlying value.
                        ret = new SingleMetadataItem(field.FieldName, null, null) { Name = field.DisplayName, Value = token.ToString() };
                    }

                    break;
                case LikertFieldResult c:

                    // One child per Likert row, keyed and named by the row's Id. The container
                    // gets no Name.
                    var col2 = new ObjectMetadataItem(field.FieldName);
                    foreach (var r in c.Results)
                    {
                        col2.Add(new SingleMetadataItem(r.Id, r.Value, null) { Name = r.Id });
                    }

                    ret = col2;
                    break;
                case GridSelectionResult c:

                    // The selection value is always stored as text via ToString.
                    ret = new SingleMetadataItem(field.FieldName, null, null) { Name = field.DisplayName, Value = c.Value.ToString() };
                    break;
                case ViewerSelectorResult c:

                    // Attributes are deduplicated the same way as in the text box branch:
                    // case-insensitive, and the first key wins.
                    var vattributes = new Dictionary<string, IMetaDataItemAttribute>(StringComparer.CurrentCultureIgnoreCase);
                    if (c.Attributes != null)
                    {
                        foreach (var attribute in c.Attributes)
                        {
                            if (!vattributes.ContainsKey(attribute.Key))
                            {
                                vattributes[attribute.Key] = new MetaDataItemAttribute(attribute.Key, attribute.Value);
                            }
                        }
                    }

                    ret = new SingleMetadataItem(field.FieldName, null, null)
                          {
                              Name = field.DisplayName,
                              Value = c.Value,
                              Attributes = vattributes.Values.ToArray()
                          };
                    break;
                case EmptyResult c:

                    // Returns immediately, so an empty result produces no item at all rather than
                    // an item with a null value.
                    return null;
                default:
                    // Logs the result's full type name, and the field is then skipped like an
                    // empty one.
                    _logger.Warning("Result type {resultType} is not supported. Skipping metadata", result.GetType().FullName);
                    return null;
            }
        }

        return ret;
    }

    /// <summary>
    /// Builds one row object keyed "row_" plus the 1-based row number. Each cell is converted by
    /// metadataGenerator against the column whose FieldName equals the cell's Id. SingleOrDefault
    /// throws InvalidOperationException when two columns share that name. Null items from
    /// metadataGenerator are added here unfiltered.
    /// </summary>
    private ObjectMetadataItem getRowMetadata(GridFieldRow row, IGridField field, int rowCount)
    {
        if (row == null)
        {
            throw new ArgumentNullException("row");
        }

        if (field == null)
        {
            throw new ArgumentNullException("field");
        }

        var ret = new ObjectMetadataItem("row_" + rowCount);
        foreach (var item in row.Columns.Select(result => metadataGenerator(field.Columns.SingleOrDefault(c => c.FieldName == result.Id), result)))
        {
            ret.Add(item);
        }

        return ret;
    }

    private IEnumerable<IMetaDataItem> extractFields(IEnumerable<Field> fields, IEnumerable<IFieldResult> results)
    {
        // Materialises the fields once, because they are scanned for page separators and then
        // enumerated again.
        var f = fields as Field[] ?? fields.ToArray();

        // When any page separator exists, only the fields inside separators are converted, and
        // top-level fields outside them are ignored. This branch returns a lazy sequence that
        // ParseFieldResults materialises.
        if (f.OfType<PageSeperator>().Any())
        {
            return f.OfType<PageSeperator>().SelectMany(s =>
                                                            s.Fields.Select(f => extractFieldValue(results, f)).Where(n => n != null));
        }
        else
        {
            // Without page separators, every top-level field is converted in order and those with
            // no metadata are dropped.
            return f.Select(field => extractFieldValue(results, field)).Where(n => n != null).ToList();
        }
    }

    private IMetaDataItem extractFieldValue(IEnumerable<IFieldResult> results, Field field)
    {
        // Null results are skipped, and matching uses case-sensitive string equality on Id and
        // FieldName. If two results share an Id, the first wins. A field with no match passes null
        // to metadataGenerator, which then returns null.
        var result  = results.Where(r => r != null).FirstOrDefault(f => f.Id == field.FieldName);
        var ret = metadataGenerator(field, result);

        return ret;
    }
}
