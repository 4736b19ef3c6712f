/*
 * Converts objects to and from JSON with DataContractJsonSerializer, using T as the contract type
 * and Encoding.Default for string forms. A null object writes nothing, so the string overload
 * returns an empty string. Deserializing an empty stream or empty string returns default(T)
 * instead of throwing.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace PriraTor.Connectors.Shared.Core.Json
{
    internal static class JsonSerializer
    {
        public static void Serialize<T>(
            object obj,
            Stream stream)
        {
            if (obj != null)
            {
                new DataContractJsonSerializer(typeof(T)).WriteObject(stream, obj);
            }
        }

        public static string Serialize<T>(
            object obj)
        {
            using var ms = new MemoryStream();
            Serialize<T>(obj, ms);
            ms.Flush();
            return Encoding.Default.GetString(ms.ToArray());
        }

        public static T? Deserialize<T>(
            Stream stream)
        {
            // Reading Length requires a stream that supports seeking.
            return stream.Length == 0L
                ? default
                : (T?)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
        }

        public static T? Deserialize<T>(
            string json)
        {
            using var ms = new MemoryStream(Encoding.Default.GetBytes(json));
            return Deserialize<T>(ms);
        }
    }
}
