/*
 * Wraps DataContractJsonSerializer for type T, writing JSON to and reading it from streams. The
 * string overloads go through a MemoryStream encoded with Encoding.Default in both directions. A
 * null object writes nothing, so serializing null to a string returns an empty string.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace PriraTor.Connectors.Shared.Core.Json;

internal static class JsonSerializer
{
    public static void Serialize<T>(object obj, Stream stream)
    {
        if (obj != null)
        {
            var serializer = new DataContractJsonSerializer(typeof(T));
            serializer.WriteObject(stream, obj);
        }
    }

    public static string Serialize<T>(object obj)
    {
        using var ms = new MemoryStream();
        Serialize<T>(obj, ms);
        ms.Flush();
        var json = Encoding.Default.GetString(ms.ToArray());
        return json;
    }

    public static T Deserialize<T>(Stream stream)
    {
        // An empty stream returns default(T) instead of failing in the serializer. Reading Length
        // needs a stream that supports seeking.
        if (stream.Length == 0)
        {
            return default;
        }

        var serializer = new DataContractJsonSerializer(typeof(T));
        var result = serializer.ReadObject(stream);

        return (T)result;
    }

    public static T Deserialize<T>(string json)
    {
        using var ms = new MemoryStream(Encoding.Default.GetBytes(json));
        return Deserialize<T>(ms);
    }
}
