/*
 * Json.NET converter that applies JsonMetadataTokeniser during serialisation to any type
 * assignable to IMetadataCollection.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PriraTor.WebApps.Metadata.Serialization.Json
{
    public class MetadataConverter : JsonConverter
    {
        private static readonly JsonMetadataTokeniser Tokeniser = new JsonMetadataTokeniser();

        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
            if (!(value is IMetadataCollection collection))
            {
                // Only metadata collections can be written by this converter.
                throw new ArgumentException(nameof(value));
            }
            var jToken = Tokeniser.Write(collection);
            jToken.WriteTo(writer);
        }

        public override object? ReadJson(JsonReader? reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            // Loads the whole token at the reader's current position before mapping it.
            return Tokeniser.Read(JToken.ReadFrom(reader));
        }

        public override bool CanConvert(Type objectType) => typeof(IMetadataCollection).IsAssignableFrom(objectType);
    }
}
