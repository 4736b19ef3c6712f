/*
 * Converts key/value models to and from one flat JSON object whose property names are the keys, so
 * [{Key:"a",Value:"1"}] becomes {"a":"1"}. WriteJson folds the pairs into the object and ReadJson
 * splits its properties back into a model array.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PriraTor.WebApps.API.Contracts.Metadata
{
    public class MetadataAttributeConverter : JsonConverter
    {
        public override void WriteJson ( JsonWriter writer, object? value, JsonSerializer serializer )
        {
            // Any other value has no output form, so writing stops with an exception.
            if ( value is not IEnumerable<MetadataAttributeModel> attributes )
            {
                throw new InvalidOperationException( );
            }

            var json = new JObject( );

            foreach ( var model in attributes )
            {
                // Indexer assignment overwrites, so a repeated key keeps only its last value.
                json[model.Key] = model.Value;
            }

            json.WriteTo ( writer );
        }

        public override object? ReadJson ( JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer )
        {
            // A JSON null, array or scalar gives null rather than an exception.
            if ( JToken.Load ( reader ) is not JObject json )
            {
                return null;
            }

            return json.Properties ( ).Select ( property => new MetadataAttributeModel
            {
                Key = property.Name,
                Value = property.Value.Value<string> ( )
            } ).ToArray ( );
        }

        public override bool CanConvert ( Type objectType )
        {
            return objectType.IsSubclassOf ( typeof ( MetadataAttributeModel [] ) );
        }
    }
}
