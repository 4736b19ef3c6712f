/*
 * Wraps DataContractJsonSerializer, with the contract chosen by T. A null object writes nothing,
 * so the string form is then empty, and an empty stream or string deserializes to default(T). Both
 * directions encode and decode with Encoding.Default.
 */
using System.Runtime.Serialization.Json;
using System.Text;

namespace PriraTor.Connectors.Shared.Core.Json;

internal static class JsonSerializer
{
    public static void Serialize<T>(object? obj, Stream stream)
    {
        if (obj == null)
        {
            return;
        }

        var serializer = new DataContractJsonSerializer(typeof(T));

        serializer.WriteObject(stream, obj);
    }

    public static string Serialize<T>(object? obj)
    {
        using var stream = new MemoryStream();
        Serialize<T>(obj, stream);
        stream.Flush();

        return Encoding.Default.GetString(stream.ToArray());
    }

    public static T? Deserialize<T>(Stream stream)
    {
        // Reading Length needs a stream that supports it.
        if (stream.Length == 0)
        {
            return default;
        }

        var serializer = new DataContractJsonSerializer(typeof(T));

        return (T?) serializer.ReadObject(stream);
    }

    public static T? Deserialize<T>(string json)
    {
        using var stream = new MemoryStream(Encoding.Default.GetBytes(json));

        return Deserialize<T>(stream);
    }
}
