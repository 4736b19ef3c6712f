/*
 * Converts metadata items to and from JSON tokens, tagging each object with its concrete type's
 * full name under "$type" so that reading can pick the matching map function from Maps. getJobject
 * writes the reserved "$"-prefixed fields plus content specific to each kind, recursing into child
 * items. The map functions reverse this, recursing through Maps on each child's "$type".
 * Attributes travel both ways as a flat JSON object of key to string value, through getAttributes
 * and mapAttributes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Newtonsoft.Json.Linq;
using PriraTor.WebApps.Metadata.Values;

namespace PriraTor.WebApps.Metadata.Serialization.Json
{
    public class JsonMetadataItemTokeniser : IJsonTokeniser<IMetaDataItem>
    {
        /// <summary>
        /// Keys are full type names as written by getJobject. A child "$type" missing from this
        /// table fails with the dictionary's KeyNotFoundException inside the map functions; only a
        /// top-level mismatch in Read gets a custom message.
        /// </summary>
        private static readonly Dictionary<string, Func<JToken, IMetaDataItem>> Maps =
            new Dictionary<string, Func<JToken, IMetaDataItem>>
            {
                {typeof(SingleMetadataItem).FullName, mapSingle},
                {typeof(MultipleMetadataItem).FullName, mapMultiple},
                {typeof(GridMetadataItem).FullName, mapGrid},
                {typeof(CollectionMetadataItem).FullName, mapCollection},
                {typeof(ObjectMetadataItem).FullName, mapObject}
            };

        private const string Name = "$name";
        private const string Attribute = "$attributes";
        private const string Id = "$id";
        private const string Type = "$type";
        private const string CollectionValues = "$values";
        private const string SingleValue = "$value";

        /// <summary>
        /// mapObject uses this list to tell an object's child items apart from its own fields, so a
        /// child whose Id equals one of these keys is written by getJobject but not read back as a
        /// child.
        /// </summary>
        private static readonly string[] Reserved = new[] {Id, Name, Attribute, Type, CollectionValues, SingleValue};

        private static JObject getJobject(IMetaDataItem input)
        {
            var result =
                new JObject
                {
                    {Attribute, getAttributes(input.Attributes)},
                    {Name, input.Name},
                    {Id, input.Id},
                    {Type, input.GetType().FullName}
                };

            switch (input)
            {
                case CollectionMetadataItem i:
                {
                    result[CollectionValues] = new JArray(i.Select(getJobject));
                    break;
                }
                case SingleMetadataItem i:
                {
                    result[SingleValue] = i.Value;
                    break;
                }
                case MultipleMetadataItem item:
                    // Values are stored under "values" and "value" without the "$" prefix;
                    // mapMultiple reads them back under exactly these names.
                    result["values"] = new JArray(item.Values.Select(v => new JObject
                    {
                        {Attribute, getAttributes(v.Attributes)},
                        {"value", v.Value}
                    }));
                    break;
                case ObjectMetadataItem i:
                {
                    // Each child becomes a property named by its Id; JObject.Add throws if two
                    // children share an Id.
                    foreach (var m in i)
                    {
                        result.Add(m.Id, getJobject(m));
                    }

                    break;
                }
                case GridMetadataItem i:
                {
                    // Each row becomes an object holding its own attributes and a "columns" array
                    // of fully serialised items.
                    result["rows"] = new JArray(i.Rows.Select(r =>
                    {
                        return new JObject
                        {
                            {new JProperty(Attribute, getAttributes(r.Attributes))},
                            {"columns", new JArray(r.Columns.Select(getJobject))}
                        };
                    }));
                    break;
                }
                default:
                    // Any IMetaDataItem kind without a case here cannot be written.
                    throw new ArgumentOutOfRangeException();
            }

            return result;
        }

        private static IMetaDataItem mapObject(JToken token)
        {
            if (!(token is JObject jObject))
            {
                throw new ArgumentException("Argument should be a JObject", nameof(token));
            }

            // Lazy query that runs in the foreach below; every non-reserved property must be an
            // object that carries "$type".
            var props = jObject.Properties().Where(p => !Reserved.Contains(p.Name))
                .Select(p => Maps[p.Value[Type].Value<string>()](p.Value));

            // "$id", "$name" and "$attributes" must all be present, as in every map function here.
            var objectItem = new ObjectMetadataItem(jObject.Property(Id).Value.ToString())
                {Name = jObject.Property(Name).Value.ToString(), Attributes = mapAttributes(jObject.Property(Attribute))};
            foreach (var prop in props)
            {
                objectItem.Add(prop);
            }

            return objectItem;
        }

        private static IMetaDataItem mapCollection(JToken token)
        {
            if (!(token is JObject jObject))
            {
                throw new ArgumentException("Argument should be a JObject", nameof(token));
            }

            // If "$values" is missing or is not an array, children is null; entries that are not
            // objects are skipped by OfType.
            var children = (jObject[CollectionValues] as JArray)?
                .OfType<JObject>()
                .Select(item => Maps[item[Type].Value<string>()](item));

            return new CollectionMetadataItem(jObject.Property(Id).Value.ToString(), children)
                {Name = jObject.Property(Name).Value.ToString(), Attributes = mapAttributes(jObject.Property(Attribute))};
        }

        private static IMetaDataItem mapGrid(JToken token)
        {
            if (!(token is JObject jObject))
            {
                throw new ArgumentException("Argument should be a JObject", nameof(token));
            }

            return new GridMetadataItem
            {
                Id = jObject.Property(Id).Value.ToString(),
                Name = jObject.Property(Name).Value.ToString(),
                Attributes = mapAttributes(jObject.Property(Attribute)),
                Rows = (jObject.Property("rows").Value as JArray).Select(jt =>
                {
                    // Every row must be a JSON object.
                    var row = jt as JObject ?? throw new InvalidOperationException();
                    return new GridRowMetadataItem((row.Property("columns").Value as JArray).Select(col =>
                            Maps[col[Type].ToString()](col))) { Attributes = mapAttributes(row.Property(Attribute)) };
                }).ToList()
            };
        }

        private static IMetaDataItem mapSingle(JToken token)
        {
            if (!(token is JObject jObject))
            {
                throw new ArgumentException("Argument should be a JObject", nameof(token));
            }

            return new SingleMetadataItem(jObject.Property(Id).Value.ToString())
                {
                    Name = jObject.Property(Name).Value.ToString(),
                    Value = jObject[SingleValue].Value<string>(),
                    Attributes = mapAttributes(jObject.Property(Attribute))
                };
        }

        /// <summary>
        /// Requires "$attributes" to hold a JSON object; each value is stored through ToString, so
        /// {"colour":"red"} gives one attribute colour = red, while a nested object value is kept
        /// as its JSON text.
        /// </summary>
        private static ICollection<IMetaDataItemAttribute> mapAttributes(JProperty jToken)
        {
            if (jToken.Value.Type != JTokenType.Object)
            {
                throw new InvalidOperationException();
            }

            return (jToken.Value as JObject)
                ?.Properties().Select(p => (IMetaDataItemAttribute) new MetaDataItemAttribute(p.Name, p.Value.ToString()))
                .ToList() ?? throw new InvalidOperationException();
        }

        private static IMetaDataItem mapMultiple(JToken token)
        {
            if (!(token is JObject jObject))
            {
                throw new ArgumentException("Argument should be a JObject", nameof(token));
            }

            return new MultipleMetadataItem(jObject.Property(Id).Value.ToString())
                {
                    Name = jObject.Property(Name).Value.ToString(),
                    Attributes = mapAttributes(jObject.Property(Attribute)),
                    Values = (jObject.Property("values").Value as JArray).OfType<JObject>().Select(o =>
                    {
                        return new MultipleMetadataItemValue(o.Property("value").Value.ToString())
                            {Attributes = mapAttributes(o.Property(Attribute))};
                    }).ToList()
                };
        }

        private static JObject getAttributes(ICollection<IMetaDataItemAttribute> input)
        {
            return new JObject(input.Select(a => new JProperty(a.Key, a.Value)));
        }

        /// <summary>
        /// A token without "$type" gives InvalidEnumArgumentException; a "$type" not in Maps gives
        /// ArgumentOutOfRangeException.
        /// </summary>
        public IMetaDataItem Read(JToken token) =>
            token[Type]?.Value<string>() is {} metaType
                ? Maps.TryGetValue(metaType, out var map) 
                    ? map(token) 
                    : throw new ArgumentOutOfRangeException($"token type {metaType} could not be matched")
                : throw new InvalidEnumArgumentException("Cannot get metadata type");

        public JToken Write(IMetaDataItem collection) => getJobject(collection);
    }
}
