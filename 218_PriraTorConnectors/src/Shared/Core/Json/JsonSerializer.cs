/*
 * Serializes and deserializes with DataContractJsonSerializer, using T as the contract type, over
 * either a stream or a string. Serializing null writes nothing, so the string form is empty, and
 * an empty stream or string deserializes to default(T). The string overloads convert through
 * Encoding.Default in both directions.
 */
namespace PriraTor.Connectors.Shared.Core.Json;

using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

internal static class JsonSerializer
{
	public static void Serialize<T>(object obj, Stream stream)
	{
		if (obj == null)
			return;
		DataContractJsonSerializer serializer = new(typeof(T));
		serializer.WriteObject(stream, obj);
	}

	public static string Serialize<T>(object obj)
	{
		using MemoryStream? stream = new();
		Serialize<T>(obj, stream);
		stream.Flush();
		return Encoding.Default.GetString(stream.ToArray());
	}

	public static T Deserialize<T>(Stream stream)
	{
		if (stream.Length == 0)
			return default;
		DataContractJsonSerializer? serializer = new(typeof(T));
		return (T)serializer.ReadObject(stream);
	}

	public static T Deserialize<T>(string json)
	{
		using MemoryStream? stream = new(Encoding.Default.GetBytes(json));
		return Deserialize<T>(stream);
	}
}
