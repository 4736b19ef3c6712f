/*
 * Reads a JSON object into the Observee subclass named by its "type" property; writing is switched
 * off through CanWrite, so Json.NET serializes observees without this converter.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Monitoring;

public class ObserveeConverter : JsonConverter<Observee>
{
    public override void WriteJson(JsonWriter writer, Observee? value, JsonSerializer serializer)
    {
        throw new NotSupportedException();
    }

    public override Observee? ReadJson(JsonReader reader, Type objectType, Observee? existingValue,
        bool hasExistingValue,
        JsonSerializer serializer)
    {
        // Loads the whole object first so its type can be read before a target class is chosen.
        var jObject = JObject.Load(reader);

        var v = jObject.Property("type")?.Value.ToString();

        // Matching is exact and case-sensitive; a missing, null or unlisted type yields null
        // rather than an error.
        return v switch
        {
            "indexing" => jObject.ToObject<IndexingObservee>(),
            "directory" => jObject.ToObject<DirectoryObservee>(),
            "azureBlobStorage" => jObject.ToObject<AzureBlobStorageObservee>(),
            _ => null
        };
    }

    public override bool CanRead => true;

    public override bool CanWrite => false;
}
