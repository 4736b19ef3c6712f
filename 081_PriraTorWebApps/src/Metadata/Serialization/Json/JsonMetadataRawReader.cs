/*
 * Builds metadata items from plain JSON that carries no type markers. parseJsonType chooses the
 * item kind from the token's shape: an object becomes ObjectMetadataItem, an array
 * CollectionMetadataItem, and a property or value SingleMetadataItem. Ids and names come from the
 * token's JSON path through parseJsonPath and sanitiseKey. Writing is not supported.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PriraTor.WebApps.Metadata.Values;
using Newtonsoft.Json.Linq;

namespace PriraTor.WebApps.Metadata.Serialization.Json
{
    public class JsonMetadataRawReader : IJsonTokeniser<IMetaDataItem>
    {
        private static readonly Dictionary<string, Func<JToken, IMetaDataItem>> Maps =
            new Dictionary<string, Func<JToken, IMetaDataItem>>
            {
                {typeof(SingleMetadataItem).FullName, mapSingle},
                {typeof(CollectionMetadataItem).FullName, mapCollection},
                {typeof(ObjectMetadataItem).FullName, mapObject}
            };

        private static IMetaDataItem mapObject(JToken token)
        {
            if (!(token is JObject jObject))
                throw new ArgumentException("Argument should be a JObject", nameof(token));

            // The root token has an empty path, which sanitiseKey turns into null, so the fallback
            // name is used.
            var objectId = parseJsonPath(token.Path);
            var objectItem = new ObjectMetadataItem(objectId??"metadataObject") { Name = objectId ?? "metadataObject", };

            // A child's kind normally comes from its value, and its id from that value's own path.
            // The else branch applies only when the value is none of the recognised kinds; the
            // property itself is then read as a single item named after the property.
            foreach (var t in jObject.Properties())
            {
                if (parseJsonType(t.Value) is { } jsonType)
                {
                    var jsonObj = Maps[jsonType](t.Value);
                    objectItem.Add(jsonObj);
                } else if (parseJsonType(t) is { } key)
                {
                    var jsonObj = Maps[key](t);
                    objectItem.Add(jsonObj);
                }
            }

            return objectItem;
        }

        /// <summary>
        /// Keeps only letters, digits, '-' and '_', so "a[0].b" becomes "a0b"; blank input gives
        /// null.
        /// </summary>
        private static string? sanitiseKey(string? key)
        {
            if (string.IsNullOrEmpty(key) || string.IsNullOrWhiteSpace(key))
            {
                return null;
            }

            return new string(key.Where(y => char.IsLetterOrDigit(y) || y == '-' || y == '_').ToArray());
        }

        /// <summary>
        /// Reduces a Json.NET path to its last meaningful segment. For example, "a.b[3]" is cut
        /// after the dot to "b[3]", split into ["b","3"], and since "3" is numeric it recurses on
        /// "b", giving "b". "items[2]" gives "items", so array elements take the array's name. A
        /// path such as "a[0].b", with one of each marker and the dot last, is sanitised whole to
        /// "a0b".
        /// </summary>
        private static string? parseJsonPath(string path)
        {
            if (path.Contains(".") || path.Contains("[") && path.Contains("]"))
            {
                if (path.Count(y => y == '.') == 1)
                {
                    if (path.Count(y => y == '[') == 1)
                    {
                        if (path.Count(y => y == ']') == 1)
                        {
                            if (path.LastIndexOf(".") > path.LastIndexOf("]"))
                            {
                                return sanitiseKey(path);
                            }
                        }
                    }
                }

                if (path.Contains("."))
                {
                    return parseJsonPath(path.Substring(path.LastIndexOf(".")+1, path.Length - 1 - path.LastIndexOf(".")));
                }

                if (path.Contains("[") && path.Contains("]"))
                {
                    var s = path.Split(new[]{'[',']'}).Where(y => !string.IsNullOrEmpty(y));
                    if (int.TryParse(s.Last(), out _) && s.Count() == 2)
                    {
                        return parseJsonPath(s.First());
                    }

                    if (!int.TryParse(s.Last(), out _) && s.Count() == 2)
                    {
                        return parseJsonPath(s.Last());
                    }

                    // With several indexes, such as "a[0][1]", the last segment, "1", is used.
                    if (s.Count() > 2)
                    {
                        return parseJsonPath(s.Last());
                    }
                }

                return sanitiseKey(path);
            }

            return sanitiseKey(path);
        }

        /// <summary>
        /// Reached only through Maps when parseJsonType has identified an array. The collection
        /// starts with no children, and each element is added after being dispatched on its own
        /// shape.
        /// </summary>
        private static IMetaDataItem mapCollection(JToken token)
        {
            var jArray = token as JArray;

            var objectId = parseJsonPath(token.Path);
            var collection = new CollectionMetadataItem(objectId ?? "metadataCollection", null) { Name = objectId ?? "metadataCollection" };
            foreach (var t in jArray)
            {
                var jsonObj = Maps[parseJsonType(t)](t);
                collection.Add(jsonObj);
            }

            return collection;
        }

        private static IMetaDataItem mapSingle(JToken token)
        {
            // For a bare value the id comes from its path, so the elements of "tags" all get the
            // id "tags"; a JSON null gives a null Value.
            if (token is JValue jValue)
            {
                var objectId = parseJsonPath(token.Path);
                return new SingleMetadataItem(objectId) { Name = objectId, Value = jValue.Value?.ToString() };
            }

            if (token is JProperty property)
            {
                // For a property the id is its sanitised name, and Value is the value token's
                // text.
                var objectId = sanitiseKey(property.Name);
                return new SingleMetadataItem(objectId) { Name = objectId, Value = property.Value?.ToString() };
            }

            throw new ArgumentOutOfRangeException(nameof(token));
        }

        public IMetaDataItem Read(JToken token)
        {
            var type = parseJsonType(token) ?? throw new InvalidEnumArgumentException("Cannot get metadata type");
            return Maps.TryGetValue(type, out var map)
                ? map(token)
                : throw new ArgumentOutOfRangeException($"token type {type} could not be matched");
        }

        private static string? parseJsonType(JToken token)
        {
            switch (token)
            {
                case JObject _:
                    return typeof(ObjectMetadataItem).FullName;
                case JArray _:
                    return typeof(CollectionMetadataItem).FullName;
                case JProperty _:
                case JValue _:
                    return typeof(SingleMetadataItem).FullName;
            }

            return null;
        }

        public JToken Write(IMetaDataItem collection)
        {
            throw new NotSupportedException();
        }
    }
}
