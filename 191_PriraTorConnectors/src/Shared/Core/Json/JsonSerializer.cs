/*
 * Wraps DataContractJsonSerializer to write objects to streams or strings and read them back,
 * using the type argument rather than the object's runtime type as the contract.
 */
using System.Runtime.Serialization.Json;
using System.Text;

namespace PriraTor.Connectors.Shared.Core.Json;

internal static class JsonSerializer
{
	public static void Serialize<T>(object obj, Stream stream)
	{
		// A null object writes nothing, so the string overload returns an empty string.
		if (obj == null)
		{
			return;
		}

		var serializer = new DataContractJsonSerializer(typeof(T));
		serializer.WriteObject(stream, obj);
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
		// Empty input, including an empty string, yields default; Length needs a seekable stream.
		if (stream.Length == 0)
		{
			return default;
		}

		var deserializer = new DataContractJsonSerializer(typeof(T));
		return (T?)deserializer.ReadObject(stream);
	}

	public static T? Deserialize<T>(string json)
	{
		using var stream = new MemoryStream(Encoding.Default.GetBytes(json));
		return Deserialize<T>(stream);
	}
}
