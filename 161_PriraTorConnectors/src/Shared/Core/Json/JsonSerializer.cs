/*
 * Converts objects to and from JSON text or streams with DataContractJsonSerializer, using T as
 * the contract type rather than the object's runtime type.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

//
// JSON Serialization/Deserialzation using the DataContractJsonSerializer
//

namespace PriraTor.Connectors.Shared.Core.Json
{
    internal static class JsonSerializer
    {
        public static void Serialize<T>(object obj, Stream stream)
        {
            // A null object writes nothing, so the string overload then returns an empty string.
            if (obj != null)
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));

                serializer.WriteObject(stream, obj);
            }
        }

        public static string Serialize<T>(object obj)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                Serialize<T>(obj, stream);
                stream.Flush();

                return Encoding.Default.GetString(stream.ToArray());
            }
        }

        public static T Deserialize<T>(Stream stream)
        {
            // Reading Length needs a seekable stream. An empty stream gives default(T), so an
            // empty JSON string deserializes to null or zero.
            if (stream.Length == 0)
            {
                return default;
            }

            var serializer = new DataContractJsonSerializer(typeof(T));

            return (T)serializer.ReadObject(stream);
        }

        public static T Deserialize<T>(string json)
        {
            using (var mStream = new MemoryStream(Encoding.Default.GetBytes(json)))
            {
                return Deserialize<T>(mStream);
            }
        }

    }
}
