using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace PriraTor.Connectors.Shared.Core.Json;

/// <summary>
/// Handles serializing/deserializing classes to and from Json
/// </summary>
internal static class JsonSerializer
{
    /// <summary>
    /// Serializes a class and writes the output to a stream
    /// </summary>
    /// <param name="obj">The object to serlize</param>
    /// <param name="stream">The stream to write the output to</param>
    /// <typeparam name="T">The type of class to serialize</typeparam>
    public static void Serialize<T>(object? obj, Stream stream)
    {
        // A null object writes nothing, so the stream is left unchanged and the string overload
        // returns an empty string.
        if (obj != null)
        {
            var serializer = new DataContractJsonSerializer(typeof(T));
            serializer.WriteObject(stream, obj);
        }
    }

    /// <summary>
    /// Serializes an object and returns the Json
    /// </summary>
    /// <param name="obj">The object to serialize</param>
    /// <typeparam name="T">The type of object to serialize</typeparam>
    /// <returns>The object serialized as Json</returns>
    public static string Serialize<T>(object obj)
    {
        using var memory_stream = new MemoryStream();

        Serialize<T>(obj, memory_stream);

        memory_stream.Flush();

        // Encoding.Default is used here and in Deserialize, so text produced by one overload reads
        // back through the other.
        return Encoding.Default.GetString(memory_stream.ToArray());
    }

    /// <summary>
    /// Deserializes the specified stream containing Json into an instance of the specified type
    /// </summary>
    /// <param name="stream">The stream containing the Json to deserialize</param>
    /// <typeparam name="T">The type of the object to deserialize the json into</typeparam>
    /// <returns>An object of the specified type containing the deserialized Json</returns>
    public static T? Deserialize<T>(Stream stream)
    {
        // An empty stream yields default(T) instead of a parse exception; this relies on the
        // stream supporting Length.
        if (stream.Length == 0)
        {
            return default;
        }

        var serializer = new DataContractJsonSerializer(typeof(T));
        return (T?)serializer.ReadObject(stream);
    }

    /// <summary>
    /// Deserializes Json into an instance of the specified type
    /// </summary>
    /// <param name="json">The Json to deserialize into the object</param>
    /// <typeparam name="T">The type of object to deserialize the Json into</typeparam>
    /// <returns>An object of the specified type containing the deserialized Json</returns>
    public static T? Deserialize<T>(string json)
    {
        // The bytes are taken with the same Encoding.Default that Serialize uses to decode them.
        using var memory_stream = new MemoryStream(Encoding.Default.GetBytes(json));
        return Deserialize<T>(memory_stream);
    }
}
