using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace PriraTor.Connectors.Shared.Core.Json
{
    /// <summary>
    /// Enhanced JSON serializer with common serialization methods
    /// </summary>
    internal static class JsonSerializer
    {
        /// <summary>
        /// Serializes an object of type T to a stream
        /// </summary>
        /// <typeparam name="T">The type of object to serialize</typeparam>
        /// <param name="obj">The object to serialize</param>
        /// <param name="stream">The output stream</param>
        public static void Serialize<T>(object obj, Stream stream)
        {
            // A null object writes nothing, so the stream stays empty rather than holding a JSON
            // null.
            if (obj != null)
            {
                // The contract is built from T, not from the runtime type of obj, so members known
                // only to a subclass are not written.
                var serializer = new DataContractJsonSerializer(typeof(T));
                serializer.WriteObject(stream, obj);
            }
        }

        /// <summary>
        /// Serializes an object of type T to a JSON string
        /// </summary>
        /// <typeparam name="T">The type of object to serialize</typeparam>
        /// <param name="obj">The object to serialize</param>
        /// <returns>JSON string representation</returns>
        public static string Serialize<T>(object obj)
        {
            string json;
            using (var m = new MemoryStream())
            {
                Serialize<T>(obj, m);
                m.Flush();
                // Bytes are decoded with Encoding.UTF8, the same encoding Deserialize uses to
                // encode a string, so the two calls round-trip.
                json = Encoding.UTF8.GetString(m.ToArray());
            }

            return json;
        }

        /// <summary>
        /// Serializes an object to a JSON string with the contract of its own type (for callers that name no type,
        /// e.g. 221's settings of arrays); null gives an empty string.
        /// </summary>
        public static string Serialize(object obj)
        {
            if (obj == null) return string.Empty;
            using var m = new MemoryStream();
            new DataContractJsonSerializer(obj.GetType()).WriteObject(m, obj);
            return Encoding.UTF8.GetString(m.ToArray());
        }

        /// <summary>
        /// Deserializes a JSON stream to an object of type T
        /// </summary>
        /// <typeparam name="T">The type to deserialize to</typeparam>
        /// <param name="stream">The input stream</param>
        /// <returns>Deserialized object of type T</returns>
        public static T Deserialize<T>(Stream stream)
        {
            // An empty stream yields default(T), which pairs with Serialize writing nothing for a
            // null object. This needs a stream that reports Length.
            if (stream.Length == 0)
            {
                return default;
            }

            var serializer = new DataContractJsonSerializer(typeof(T));
            return (T)serializer.ReadObject(stream);
        }

        /// <summary>
        /// Deserializes a JSON string to an object of type T
        /// </summary>
        /// <typeparam name="T">The type to deserialize to</typeparam>
        /// <param name="json">The JSON string</param>
        /// <returns>Deserialized object of type T</returns>
        public static T Deserialize<T>(string json)
        {
            // Encodes with Encoding.UTF8 to mirror the string overload of Serialize.
            using (var m = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                return Deserialize<T>(m);
            }
        }
    }
}
