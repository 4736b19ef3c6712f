/*
 * Thin wrapper over DataContractJsonSerializer, with type T as the contract. A null object writes
 * nothing, so the string form returns an empty string. An empty stream deserialises to default, so
 * null round-trips to default.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace PriraTor.Connectors.Shared.Core.Json;

static class JsonSerializer
{
    public static void Serialize<T>(object obj, Stream stream)
    {
        if (obj is not null)
        {
            var serialiser = new DataContractJsonSerializer(typeof(T));
            serialiser.WriteObject(stream, obj);
        }
    }

    public static string Serialize<T>(object obj)
    {
        using MemoryStream stream = new();
        Serialize<T>(obj, stream);
        stream.Flush();
        return Encoding.Default.GetString(stream.ToArray());
    }

    public static T Deserialize<T>(Stream stream)
    {
        // Stream.Length needs a seekable stream; the MemoryStream built by the string overload is
        // one.
        if (stream.Length == 0)
        {
            return default;
        }

        var serialiser = new DataContractJsonSerializer(typeof(T));
        return (T)serialiser.ReadObject(stream);
    }

    public static T Deserialize<T>(string json)
    {
        using MemoryStream stream = new(Encoding.Default.GetBytes(json));
        return Deserialize<T>(stream);
    }
}
