// Written for the build: a metadata collection on the bus. MassTransit's System.Text.Json serializer gives an
// interface-typed member a generated proxy type, which IMetadataCollection (it has an indexer) can't have, so the events
// that carry one (an action's run, a note) could not be published. This converter writes and reads it in the keyed form
// of 081's JsonMetadataTokeniser, as 081's MetadataConverter does for Newtonsoft.Json.
using System.IO;
using System.Text.Json;
using Newtonsoft.Json.Linq;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Serialization.Json;

namespace PriraTor.WebApps.Web.Bus;

public class MetadataCollectionJsonConverter : System.Text.Json.Serialization.JsonConverter<IMetadataCollection>
{
    private static readonly JsonMetadataTokeniser Tokeniser = new();

    public override IMetadataCollection Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        using var document = JsonDocument.ParseValue(ref reader);
        using var json = new Newtonsoft.Json.JsonTextReader(new StringReader(document.RootElement.GetRawText())) { DateParseHandling = Newtonsoft.Json.DateParseHandling.None };
        return Tokeniser.Read(JToken.ReadFrom(json));
    }

    public override void Write(Utf8JsonWriter writer, IMetadataCollection value, JsonSerializerOptions options) =>
        writer.WriteRawValue(Tokeniser.Write(value).ToString(Newtonsoft.Json.Formatting.None));
}
