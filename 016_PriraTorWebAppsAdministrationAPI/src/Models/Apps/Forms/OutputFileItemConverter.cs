/*
 * Read-only Json.NET converter that turns a JSON object into the OutputFileItem subclass named by
 * its typeId property. The destination classes attach it per array element, so each entry in their
 * Items arrays is handled separately. Because CanWrite is false, Json.NET never calls WriteJson
 * and serializes these items with its default handling.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Forms;

public class OutputFileItemConverter : JsonConverter<OutputFileItem>
{
    public override bool CanRead => true;
    public override bool CanWrite => false;

    public override void WriteJson(JsonWriter writer, OutputFileItem value, JsonSerializer serializer)
    {
        throw new InvalidOperationException();
    }

    public override OutputFileItem ReadJson(JsonReader reader, Type objectType, OutputFileItem existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        // Loads the whole object first, so typeId can be read wherever it appears among the
        // properties.
        var jObject = JObject.Load(reader);
        // The JObject indexer is case-sensitive, so the property must be spelled exactly "typeId".
        var typeId = jObject["typeId"].Value<string>();
        switch (typeId)
        {
            case "PriraTor.OutputItem.Artefact":
                // ToObject uses its own default serializer, so settings of the calling serializer
                // do not apply to the item.
                return jObject.ToObject<ArtefactOutputFileItem>();
            case "PriraTor.OutputItem.Bundle":
                return jObject.ToObject<BundleOutputFileItem>();
            case "PriraTor.OutputItem.Metadata":
                return jObject.ToObject<MetadataOutputFileItem>();
            // These three cases use constants from the OutputFiles classes, so those ids are
            // defined there.
            case OutputFiles.AttachmentOutputFileItem.DefaultTypeId:
                return jObject.ToObject<OutputFiles.AttachmentOutputFileItem>();
            case OutputFiles.MetadataJsonOutputFileItem.DefaultTypeId:
                return jObject.ToObject<OutputFiles.MetadataJsonOutputFileItem>();
            case OutputFiles.MetadataCsvOutputFileItem.DefaultTypeId:
                return jObject.ToObject<OutputFiles.MetadataCsvOutputFileItem>();
        }
        
        // An unrecognised typeId yields null, so that array element becomes null instead of
        // failing.
        return null;

    }
}
