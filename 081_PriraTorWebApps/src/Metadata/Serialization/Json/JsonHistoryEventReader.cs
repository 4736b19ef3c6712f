/*
 * Converts history events to and from JSON, handing each metadata entry to JsonMetadataItemReader.
 * Reading parses the whole stream into a token tree and takes timestamp, user and type directly.
 * It then re-serialises each property under "metadata" into its own memory stream so the item
 * reader can parse it alone. Writing reverses this: each item is written by the item reader,
 * reloaded as a JObject and stored under its Id, then the assembled event is written in one pass.
 */
namespace PriraTor.WebApps.Metadata.Serialization.Json
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Newtonsoft.Json;
    using Formatting = Newtonsoft.Json.Formatting;
    using Newtonsoft.Json.Linq;
    using NodaTime.Text;
    using Values;
    using WebApps.Logging;
    using WebApps.Serialization.Readers;
    
    public class JsonHistoryEventReader : ITypeReader<IHistoryEvent>
    {
        /// <summary>
        /// Used in both directions; its Write must leave the target stream open, because Write
        /// below rewinds and reads that same MemoryStream afterwards.
        /// </summary>
        private readonly JsonMetadataItemReader _metadataItemReader;
        
        private static readonly JsonSerializer JsonSerializer = JsonSerializer.Create(
            new JsonSerializerSettings
            {
                Formatting = Formatting.None,
                TypeNameHandling = TypeNameHandling.All,
                TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Full
            }
        );

        public JsonHistoryEventReader(JsonMetadataItemReader metadataItemReader)
        {
            _metadataItemReader = metadataItemReader;
        }

        public IHistoryEvent Read(Stream stream)
        {
            var streamReader = new StreamReader(stream);
            // Without DateParseHandling.None the reader would turn ISO strings into DateTime
            // values, and the timestamp would not reach the NodaTime pattern as its original text.
            var reader = new JsonTextReader(streamReader) { DateParseHandling = DateParseHandling.None };
            
            var obj = JToken.ReadFrom(reader);
            // GetValueOrThrow throws when the timestamp text does not match the extended ISO
            // instant pattern.
            return new HistoryEvent
            {
                Timestamp = InstantPattern.ExtendedIso.Parse(obj["timestamp"].Value<string>()).GetValueOrThrow(),
                User = obj["user"].Value<string>(),
                Type = obj["type"].Value<string>(),
                Metadata = new MetadataCollection(GetEventMetadata(obj))
            };
        }

        /// <summary>
        /// The sequence is lazy, so each item is read only when it is enumerated. A missing or
        /// non-object "metadata" value gives an empty sequence. Property names are dropped here,
        /// while Write keys items by their Id.
        /// </summary>
        private IEnumerable<IMetaDataItem> GetEventMetadata(JToken obj)
        {
            var metadata = obj["metadata"] as JObject;
            foreach (var item in metadata?.Properties() ?? Enumerable.Empty<JProperty>())
            {
                using var ms = new MemoryStream();
                using var streamWriter = new StreamWriter(ms);
                using var jsonTextWriter = new JsonTextWriter(streamWriter);
                
                item.Value.WriteTo(jsonTextWriter);
                
                jsonTextWriter.Flush();
                // Both writers buffer, so without these flushes the rewound stream would hold
                // partial or empty JSON.
                streamWriter.Flush();
                ms.Position = 0;

                yield return _metadataItemReader.Read(ms);
            }
        }

        public void Write(IHistoryEvent input, Stream stream)
        {
            var events = new JObject();
            foreach (var item in input.Metadata)
            {
                using var ms = new MemoryStream();
                _metadataItemReader.Write(item, ms);
                ms.Position = 0;
                using var streamReader = new StreamReader(ms);
                using var jsonTextReader = new JsonTextReader(streamReader) { DateParseHandling = DateParseHandling.None };
                
                var itemObj = JObject.Load(jsonTextReader);
                // Add throws if two items share an Id, and Load above throws unless the item
                // reader wrote a JSON object.
                events.Add(item.Id, itemObj);
            }
            
            var obj = new JObject();
            obj["timestamp"] = InstantPattern.ExtendedIso.Format(input.Timestamp);
            obj["user"] = input.User;
            obj["type"] = input.Type;
            obj["metadata"] = events;

            // These writers are not disposed, so the caller's stream stays open; the flushes are
            // what push the output into it.
            var streamWriter = new StreamWriter(stream);
            var jsonWriter = new JsonTextWriter(streamWriter);

            obj.WriteTo(jsonWriter);

            jsonWriter.Flush();
            streamWriter.Flush();
        }
    }

    public class JsonMetadataItemReader : ITypeReader<IMetaDataItem>
    {
        private readonly ILog _logger = LogProvider.For<JsonMetadataItemReader>();

        private static readonly JsonMetadataItemTokeniser Tokeniser = new();
        
        public IMetaDataItem Read(Stream stream)
        {
            // Disposing this reader also disposes the stream passed in.
            using var streamReader = new StreamReader(stream);
            using var reader = new JsonTextReader(streamReader) { DateParseHandling = DateParseHandling.None };
            var token = JToken.ReadFrom(reader);
            return Tokeniser.Read(token);
        }

        public void Write(IMetaDataItem input, Stream stream)
        {
            // leaveOpen is true so the caller's stream outlives this writer; disposing the writers
            // at the end of the method flushes the token into it.
            using var streamWriter = new StreamWriter(stream, Encoding.Default, 1024, true);
            using var jsonTextWriter = new JsonTextWriter(streamWriter);
            var token = Tokeniser.Write(input);
            _logger.Trace("Converted {0}", token);
            token.WriteTo(jsonTextWriter);
        }
    }
}
