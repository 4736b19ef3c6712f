using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace PriraTor.Connectors.Shared.Core.Json
{
    /// <summary>
    /// Static helpers that wrap DataContractJsonSerializer for a type T that must be a data
    /// contract or serializable type.
    /// </summary>
    internal static class JsonSerializer
    {
        public static void Serialize<T>(object obj, Stream stream)
        {
            // A null object writes nothing, so the stream stays empty and the string overload
            // returns an empty string.
            if (obj == null) return;

            var serializer = new DataContractJsonSerializer(typeof(T));
            serializer.WriteObject(stream, obj);
        }

        public static string Serialize<T>(object obj)
        {
            using (var memory_stream = new MemoryStream())
            {
                Serialize<T>(obj, memory_stream);
                memory_stream.Flush();
                // Bytes are decoded with Encoding.UTF8, matching the encoding used by
                // Deserialize from a string.
                return Encoding.UTF8.GetString(memory_stream.ToArray());
            }
        }

        public static T Deserialize<T>(Stream stream)
        {
            // An empty stream gives default(T) instead of a serializer error; Length requires a
            // seekable stream.
            if (stream.Length == 0)
                return default;

            var serializer = new DataContractJsonSerializer(typeof(T));
            return (T)serializer.ReadObject(stream);
        }

        public static T Deserialize<T>(string json)
        {
            // Encoding.UTF8 here must match the one used by Serialize for a round trip.
            using (var memory_stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                return Deserialize<T>(memory_stream);
            }
        }
    }
}
