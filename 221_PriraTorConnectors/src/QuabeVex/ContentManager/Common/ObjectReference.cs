/*
 * Holds an object reference by name, URI or both, read from 'name -uri number' text and written
 * back in that form by ToNameAndUriString.
 */
namespace PriraTor.Connectors.QuabeVex.ContentManager.Common;

public record ObjectReference(string? Name, long? Uri)
{
	private const string DELIMITER = " -uri ";

	public string GetUriOrName() =>
		Uri.HasValue ? Uri.Value.ToString() : Name!;

	public string ToNameAndUriString() =>
		$"{Name} -uri {Uri}";

	public static ObjectReference Parse(string input)
	{
		// Input with two or more delimiters splits into more than two parts, so unless the whole
		// input is numeric it is kept as a name.
		var parts = input.Split(DELIMITER);

		if (parts.Length == 2)
		{
			var object_name = parts[0];
			var object_uri = ParseUri(parts[1]);

			return new ObjectReference(object_name, object_uri);
		}
		else if (long.TryParse(input, out long uri))
		{
			return new ObjectReference(null, uri);
		}
		return new ObjectReference(input, null);
	}

	private static long ParseUri(string input)
	{
		if (long.TryParse(input, out long uri))
		{
			return uri;
		}

		throw new Exception($"Could not parse object uri - '{input}'");
	}
}
