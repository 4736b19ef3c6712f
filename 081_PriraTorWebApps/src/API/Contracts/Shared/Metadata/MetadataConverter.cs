/*
 * Turns metadata JSON into the matching MetadataItemModel subclass, and is read-only because
 * CanWrite is false and WriteJson throws. ReadJson picks the model from an object's "type" field
 * and fills it with the serializer. When there is no object, no "type" or an unknown "type",
 * inferMetadata builds a model from the token's shape instead, converting nested tokens through
 * ToObject.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PriraTor.WebApps.API.Contracts.Shared.Metadata
{
    /// <summary>
    /// Metadata Converter is a custom JsonConvertor used to translate 
    /// strongly typed metadata into it's respective Schema / Client Type.
    /// </summary>
    public class MetadataConverter : JsonConverter
    {
        /// <summary>
        /// Serializers check this flag before calling WriteJson, so these models are written by
        /// default serialization.
        /// </summary>
        public override bool CanWrite => false;
        
        public override void WriteJson(JsonWriter writer, object value, 
            JsonSerializer serializer)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Json Deserializes metadata into JSChema MetadataModel sub class
        /// In the event of a value returned without config to suggest the
        /// metadata Type, we use a crude value parser to determine the type.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="objectType"></param>
        /// <param name="existingValue"></param>
        /// <param name="serializer"></param>
        /// <returns></returns>
        public override object ReadJson(JsonReader reader, Type objectType, 
            object existingValue, JsonSerializer serializer)
        {
            // The whole token is loaded first so its kind can be inspected before anything is
            // created.
            var token = JToken.Load(reader);
            if (token is not JObject jObject) 
                return inferMetadata(token);

            // A missing "type" or one of other than "single", "collection" or "object" falls
            // through to inference.
            var jType = jObject["type"]?.Value<string>();
            if (jType is null)
                return inferMetadata(jObject);
            
            MetadataItemModel? model = null;
            switch (jType)
            {
                case "single":
                    model = new SingleMetadataModel();
                    break;
                case "collection":
                    model = new CollectionMetadataModel();
                    break;
                case "object":
                    model = new ObjectMetadataModel();
                    break;
            }

            // For an unknown type such as {"type":"list","x":"1"}, inference makes an
            // ObjectMetadataModel in which each property, "type" included, becomes a child.
            if (model is null)
                return inferMetadata(jObject);
            
            // Id and Name are then read straight from "id" and "name", overwriting whatever
            // Populate set, and become null when absent. For example,
            // {"type":"collection","id":"a"} gives a CollectionMetadataModel with Id "a" and Name
            // null.
            serializer.Populate(jObject.CreateReader(), model);
            model.Id = jObject["id"]?.Value<string>()!;
            model.Name = jObject["name"]?.Value<string>()!;
            return model;
        }
        
        /// <summary>
        /// Arrays become collections and objects become object models, with each element or
        /// property converted on its own. A property is converted by value and takes its name as
        /// both Id and Name, so "colour": "red" gives an item whose Id and Name are both "colour".
        /// Plain values become single models.
        /// </summary>
        private MetadataItemModel inferMetadata(JToken token)
        {
            switch (token)
            {
                case JArray array:
                    return new CollectionMetadataModel
                    {
                        Values = array.Select(jToken => jToken.ToObject<MetadataItemModel>()!).ToArray()
                    };
                case JObject jObject:
                    return new ObjectMetadataModel
                    {
                        Values = jObject.Properties()
                            .Select(p => p.ToObject<MetadataItemModel>()!).ToArray()
                    };
                case JProperty jProperty:
                    var propertyHolder = jProperty.Value.ToObject<MetadataItemModel>()!;
                    propertyHolder.Id = jProperty.Name;
                    propertyHolder.Name = jProperty.Name;
                    return propertyHolder;
                case JValue jValue:
                    return new SingleMetadataModel()
                    {
                        Value = jValue.Value?.ToString()!
                    };
            }
            // Any other token kind is kept as its JSON text in a single model.
            return new SingleMetadataModel()
            {
                Value = token.ToString()
            };
        }

        public override bool CanConvert(Type objectType)
        {
            // This is true only for types derived from MetadataItemModel and not for
            // MetadataItemModel itself.
            return objectType.IsSubclassOf(typeof(MetadataItemModel));
        }
    }
}
