/*
 * Wraps DataContractJsonSerializer to turn objects into JSON streams or text and back, using
 * Encoding.Default when converting between bytes and strings.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace PriraTor.Connectors.Shared.Core.Json;

static class JsonSerializer
{
    public static void Serialize<T>(object obj, Stream stream)
    {
        // A null object writes nothing, so the string overload returns an empty string.
        if (obj is null)
        {
            return;
        }

        new DataContractJsonSerializer(typeof(T)).WriteObject(stream, obj);
    }

    public static string Serialize<T>(object obj)
    {
        using var stream = new MemoryStream();

        Serialize<T>(obj, stream);

        stream.Flush();
        return Encoding.Default.GetString(stream.ToArray());
    }

    public static T? Deserialize<T>(Stream stream)
    {
        // An empty stream gives the default of T rather than a parse error; reading Length needs a
        // seekable stream.
        if (stream.Length == 0)
        {
            return default;
        }

        return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream)!;
    }

    public static T Deserialize<T>(string json)
    {
        using var stream = new MemoryStream(Encoding.Default.GetBytes(json));

        return Deserialize<T>(stream)!;
    }
}
