/*
 * Converts objects to and from JSON with DataContractJsonSerializer, typed by the generic argument
 * rather than the object's runtime type. The string forms use Encoding.Default for the bytes.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace PriraTor.Connectors.Shared.Core.Json;

internal static class JsonSerializer
{
    public static void Serialize<T>(object obj, Stream stream)
    {
        // A null object writes nothing, so the string overload then returns an empty string.
        if (obj != null)
        {
            var serialiser = new DataContractJsonSerializer(typeof (T));
            serialiser.WriteObject(stream, obj);
        }
    }

    public static string Serialize<T>(object obj)
    {
        using (var ms = new MemoryStream())
        {
            Serialize<T>(obj, ms);
            ms.Flush();
            return Encoding.Default.GetString(ms.ToArray());
        }
    }

    public static T? Deserialize<T>(Stream stream)
    {
        // An empty stream yields default(T); the Length check needs a stream that supports
        // seeking.
        if (stream.Length == 0)
        {
            return default(T);
        }
        var serialiser = new DataContractJsonSerializer(typeof (T));
        var setting = (T?)serialiser.ReadObject(stream);

        return setting;
    }

    public static T? Deserialize<T>(string json)
    {
        using (var ms = new MemoryStream(Encoding.Default.GetBytes(json)))
        {
            return Deserialize<T>(ms);
        }
    }
}
