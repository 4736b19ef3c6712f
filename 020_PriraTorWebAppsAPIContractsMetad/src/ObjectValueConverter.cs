/*
 * Maps an array of item models to a JSON object keyed by each item's Id, and back. Writing nests
 * each serialized item under its Id; reading discards those keys and rebuilds items from the
 * values alone.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PriraTor.WebApps.API.Contracts.Metadata
{
    public class ObjectValueConverter : JsonConverter
    {
        private static readonly string [] _reserved =
        [
            "id", "name", "attributes"
        ];

        public override void WriteJson ( JsonWriter writer, object? value, JsonSerializer serializer )
        {
            // A JObject holds unique names, so two items with the same Id make this throw.
            new JObject ( ( value as MetadataItemModel [] ) !
                    .Select ( model => new JProperty ( model.Id, JObject.FromObject ( model ) ) ) )
                .WriteTo ( writer );
        }

        public override object? ReadJson ( JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer )
        {
            // Checked first because JObject.Load throws on a token that is not an object.
            if ( reader.TokenType == JsonToken.Null )
                return null;
            // Keys are dropped, so {"a":{…},"b":{…}} yields two items in document order.
            return JObject.Load ( reader ).Properties ( )
                .Select ( p => p.Value.ToObject<MetadataItemModel> ( ) )
                .ToArray ( );
        }

        public override bool CanConvert ( Type objectType )
        {
            return objectType.IsSubclassOf ( typeof ( MetadataItemModel [] ) );
        }
    }
}
