/*
 * Reads and writes a metadata collection in the typed JSON form at stream level, with
 * JsonMetadataTokeniser doing the token mapping.
 */
using System.IO;
using PriraTor.WebApps.Serialization.Readers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PriraTor.WebApps.Metadata.Serialization.Json
{
    public class JsonMetadataReader : ITypeReader<IMetadataCollection>
    {
        private static JsonMetadataTokeniser Tokeniser = new JsonMetadataTokeniser();

        public IMetadataCollection Read(Stream stream)
        {
            using (var sr = new StreamReader(stream))
            using (var jr = new JsonTextReader(sr) { DateParseHandling = DateParseHandling.None })
            {
                var token = JToken.ReadFrom(jr);
                return Tokeniser.Read(token);
            }
        }

        public void Write(IMetadataCollection input, Stream stream)
        {
            var result = Tokeniser.Write(input);

            // The writers are flushed but not disposed, so the caller's stream stays open.
            var sw = new StreamWriter(stream);
            var jt = new JsonTextWriter(sw);
            result.WriteTo(jt);
            jt.Flush();
            sw.Flush();
        }
    }
}
