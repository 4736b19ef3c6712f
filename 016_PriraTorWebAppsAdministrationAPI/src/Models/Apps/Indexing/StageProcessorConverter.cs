/*
 * Read-only Json.NET converter that builds a StageProcessor from the object's "id" discriminator.
 * It creates an empty instance of the matching processor class, then lets the calling serializer
 * fill in its properties. Unknown ids throw instead of returning null.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing
{
    public class StageProcessorConverter : JsonConverter<StageProcessor>
    {
        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, StageProcessor value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }

        public override StageProcessor ReadJson(JsonReader reader, Type objectType, StageProcessor existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jObject = JObject.Load(reader);
            // A missing "id" gives a null discriminator, which falls to the default arm and
            // throws.
            var discriminator = (string) jObject["id"];

            StageProcessor value = discriminator switch
            {
                "prirator" => new PriraTorProcessor(), 
                "converter" => new ConverterProcessor(), 
                "ocr" => new OCRProcessor(), 
                "pdfCompliance" => new PdfComplianceProcessor(), 
                _ => throw new ArgumentException($@"Discriminator: ""{discriminator}"" is not valid")
            };
            // Populate fills the instance already created, using the caller's serializer, so its
            // settings apply to the processor's properties.
            serializer.Populate(jObject.CreateReader(), value);

            return value;
        }
    }
}
