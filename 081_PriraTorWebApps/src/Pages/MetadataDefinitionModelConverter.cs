using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PriraTor.WebApps.Pages;

/// <summary>
/// Reads a metadata definition into its concrete model, chosen by the "type" property: "single",
/// "collection" or "object". Writing is left to the default serializer.
/// </summary>
public class MetadataDefinitionModelConverter : JsonConverter
{
    public override bool CanWrite => false;

    public override bool CanConvert(Type objectType) => typeof(MetadataDefinitionModel).IsAssignableFrom(objectType);

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        throw new InvalidOperationException();
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null)
        {
            return null;
        }

        var jObject = JObject.Load(reader);
        MetadataDefinitionModel model = jObject["type"]?.Value<string>() switch
        {
            "single" => new SingleMetadataDefinitionModel(),
            "collection" => new CollectionMetadataDefinitionModel(),
            "object" => new ObjectMetadataDefinitionModel(),
            var type => throw new JsonSerializationException($"Unknown metadata definition type '{type}'")
        };

        serializer.Populate(jObject.CreateReader(), model);
        return model;
    }
}
