/*
 * Reads an arbitrary JSON document from a stream and builds a metadata tree from it through
 * JsonMetadataRawReader; writing throws NotSupportedException.
 */
using System.IO;
using PriraTor.WebApps.Serialization.Readers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PriraTor.WebApps.Metadata.Serialization.Json
{
    public class JsonMetadataRawItemReader : ITypeReader<IMetaDataItem>
    {
        private static readonly JsonMetadataRawReader Tokeniser = new JsonMetadataRawReader();

        public IMetaDataItem Read(Stream stream)
        {
            // Disposing the StreamReader also closes the stream that was passed in.
            using (var sr = new StreamReader(stream))
            using (var jr = new JsonTextReader(sr))
            {
                var token = JToken.ReadFrom(jr);
                return Tokeniser.Read(token);
            }
        }

        public void Write(IMetaDataItem input, Stream stream)
        {
            throw new System.NotSupportedException();
        }
    }
}
