using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PriraTor.WebApps.API.Contracts.Shared.Metadata
{
    /// <summary>
    /// Used to ensure that nested items are not wholly
    /// captured by the object property graph so that we
    /// can custom serialize across all descendents.
    /// </summary>
    public class ObjectValueConverter : JsonConverter
    {
        /// <summary>
        /// Property names kept apart from child values.
        /// </summary>
        private static readonly string[] _reserved = new[] { "id", "name", "attributes" };

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Each child becomes a property named by its Id; two children with the same Id make
            // JObject throw.
            var array = value as MetadataItemModel[];
            var jsonObject = new JObject(
                array.Select(model => new JProperty(model.Id, JObject.FromObject(model))));
            jsonObject.WriteTo(writer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            // Property names are dropped when reading, so each child's Id must come from its own
            // body.
            if (reader.TokenType == JsonToken.Null)
                return null;
            var jsonObject = JObject.Load(reader);
            return jsonObject
                .Properties()
                .Select(p => p.Value.ToObject<MetadataItemModel>()!)
                .ToArray();
        }

        public override bool CanConvert(Type objectType)
        {
            // Array types have no subclasses, so this is false for MetadataItemModel[]; the
            // converter is applied through the attribute on Values instead.
            return objectType.IsSubclassOf(typeof(MetadataItemModel[]));
        }
    }
}
