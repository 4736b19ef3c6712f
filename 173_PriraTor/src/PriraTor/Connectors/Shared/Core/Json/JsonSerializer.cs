/*
 * Converts objects to and from JSON with DataContractJsonSerializer, using T as the contract type
 * and Encoding.Default for string conversion.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace PriraTor.Connectors.Shared.Core.Json
{
    internal static class JsonSerializer
    {
        public static void Serialize<T>(object obj, Stream stream)
        {
            // A null object writes nothing, so the string overload returns an empty string.
            if (obj == null) return;

            var serializer = new DataContractJsonSerializer(typeof(T));
            serializer.WriteObject(stream, obj);
        }

        public static string Serialize<T>(object obj)
        {
            using var stream = new MemoryStream();
            Serialize<T>(obj, stream);
            stream.Flush();
            var json = Encoding.Default.GetString(stream.ToArray());
            return json;
        }

        public static T Deserialize<T>(Stream stream)
        {
            // An empty stream gives default(T) instead of a parse error. Reading Length requires a
            // seekable stream.
            if (stream.Length == 0) return default(T);

            var serializer = new DataContractJsonSerializer(typeof (T));
            var obj = serializer.ReadObject(stream);
            return (T) obj;
        }

        public static T Deserialize<T>(string json)
        {
            using var stream = new MemoryStream(Encoding.Default.GetBytes(json));
            return Deserialize<T>(stream);
        }

    }
}
