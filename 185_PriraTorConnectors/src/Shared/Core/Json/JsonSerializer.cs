/*
 * Converts objects to and from JSON with DataContractJsonSerializer, using the generic T as the
 * contract type. The string overloads go through a MemoryStream and Encoding.Default.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace PriraTor.Connectors.Shared.Core.Json;

internal static class JsonSerializer
{
    public static void Serialize<T>(object obj, Stream stream)
    {
        if (obj == null)
        {
            // A null object writes nothing, so the string overload then returns an empty string.
            return;
        }

        var serializer = new DataContractJsonSerializer(typeof(T));
        serializer.WriteObject(stream, obj);
    }

    public static string Serialize<T>(object obj)
    {
        using var memoryStream = new MemoryStream();
        Serialize<T>(obj, memoryStream);
        memoryStream.Flush();
        return Encoding.Default.GetString(memoryStream.ToArray());
    }

    public static T? Deserialize<T>(Stream stream)
    {
        // Reading Length requires a stream that supports it; an empty stream gives default(T)
        // rather than a serializer error.
        if (stream.Length == 0)
        {
            return default(T);
        }

        var serializer = new DataContractJsonSerializer(typeof(T));
        return (T?)serializer.ReadObject(stream);
    }

    public static T? Deserialize<T>(string json)
    {
        using var memoryStream = new MemoryStream(Encoding.Default.GetBytes(json));
        return Deserialize<T>(memoryStream);
    }
}
