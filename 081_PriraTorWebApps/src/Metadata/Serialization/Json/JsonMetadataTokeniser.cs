/*
 * Maps a whole metadata collection to a JSON object whose property names are item ids and whose
 * values are items serialised by JsonMetadataItemTokeniser, and reads such an object back.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PriraTor.WebApps.Metadata.Values;

namespace PriraTor.WebApps.Metadata.Serialization.Json
{
    public class JsonMetadataTokeniser : IJsonTokeniser<IMetadataCollection>
    {
        private static readonly JsonMetadataItemTokeniser Tokeniser = new JsonMetadataItemTokeniser();

        public IMetadataCollection Read(JToken token) => new MetadataCollection(getMetadataItems(token));

        /// <summary>
        /// Lazy iterator, so any error is thrown only when the sequence is enumerated. JSON null
        /// yields no items; property names are ignored, because each item's id is read from its
        /// "$id". Any other token type throws.
        /// </summary>
        private static IEnumerable<IMetaDataItem> getMetadataItems(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Null:
                    yield break;
                case JTokenType.Object:
                    if (!(token is JObject jObject))
                    {
                        throw new JsonReaderException();
                    }

                    foreach (var i in jObject.Properties())
                    {
                        yield return Tokeniser.Read(i.Value);
                    }

                    break;
                default:
                    throw new JsonReaderException();
            }
        }

        public JToken Write(IMetadataCollection collection)
        {
            var json = new JObject();
            // When several items share an Id, the first one is kept and the later ones are
            // dropped.
            foreach (var i in collection)
            {
                // Avoid duplicate keys
                if (!json.ContainsKey(i.Id))
                    json.Add(i.Id, Tokeniser.Write(i));
            }

            return json;
        }
    }
}
