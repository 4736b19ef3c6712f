/*
 * Turns text such as 'Archive -lu 42' into a name and URI, a bare number such as '42' into a URI
 * only, and any other text into a name only.
 */
namespace PriraTor.Connectors.QuabeVex.ContentManager.Common;

public record LocationReference(string? Name, long? Uri)
{
	private const string DELIMITER = " -lu ";

	public static LocationReference Parse(string input)
	{
		var parts = input.Split(DELIMITER);

		if (parts.Length == 2)
		{
			var location_name = parts[0];
			// Text after the delimiter that isn't a long makes parsing throw.
			var location_uri = ParseUri(parts[1]);

			return new LocationReference(location_name, location_uri);
		}
		else if (long.TryParse(input, out long uri))
		{
			return new LocationReference(null, uri);
		}
		return new LocationReference(input, null);
	}

	private static long ParseUri(string input)
	{
		if (long.TryParse(input, out long uri))
		{
			return uri;
		}

		throw new Exception($"Could not parse Location URI - '{input}'");
	}

}
