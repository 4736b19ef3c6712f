/*
 * Converts objects to and from JSON with DataContractJsonSerializer, with string overloads that go
 * through a MemoryStream and Encoding.Default in both directions.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace PriraTor.Connectors.Shared.Core.Json;

internal static class JsonSerializer
{
    /// <summary>
    /// A null object writes nothing, so the string overload then returns an empty string.
    /// </summary>
    public static void Serialize<T>(object obj, Stream stream)
    {
        if (obj is not null)
        {
            var serializer = new DataContractJsonSerializer(typeof(T));

            serializer.WriteObject(stream, obj);
        }
    }

    public static string Serialize<T>(object obj)
    {
        using (var stream = new MemoryStream())
        {
            Serialize<T>(obj, stream);
            stream.Flush();

            return Encoding.Default.GetString(stream.ToArray());
        }
    }

    /// <summary>
    /// An empty stream, including the one built from an empty string, returns default(T) rather
    /// than being parsed.
    /// </summary>
    public static T? Deserialize<T>(Stream stream)
    {
        if (stream.Length == 0)
        {
            return default;
        }

        var serializer = new DataContractJsonSerializer(typeof(T));

        return (T)serializer.ReadObject(stream);
    }

    public static T? Deserialize<T>(string json)
    {
        using (var stream = new MemoryStream(Encoding.Default.GetBytes(json)))
        {
            return Deserialize<T>(stream);
        }
    }
}
