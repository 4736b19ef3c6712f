/*
 * Parses a serialised moniker back into a name and a string id, splitting on the last delimiter
 * without validating the id.
 */
namespace PriraTor.Connectors.Norvetra.Library;

public class ItemMonikerString : ItemMonikerBase<string>
{
    public static ItemMonikerString DeserialiseOrNull(string moniker_string)
    {
        if (string.IsNullOrEmpty(moniker_string))
            return null;
        return Deserialise(moniker_string);
    }

    private static ItemMonikerString Deserialise(string moniker_string)
    {
        string name;
        string id;

        // Example: "Reports || Q1" has its delimiter at index 8, which gives the name "Reports"
        // and the id "Q1" after trimming the spaces on either side.
        int id_index = moniker_string.LastIndexOf(DELIMITER);
        if (id_index> -1)
        {
            name = moniker_string.Substring(0, id_index).TrimEnd(null);
            id = moniker_string.Substring(id_index + DELIMITER_SIZE).TrimStart(null);
        }
        else
        {
            name = "";
            // Without a delimiter, the untrimmed input becomes the id and the name is empty.
            id = moniker_string;
        }

        return new ItemMonikerString {Name = name, Id = id};
    }

    /// <summary>
    /// Turns an empty string into null; null stays null and any other text is returned unchanged.
    /// </summary>
    internal static string EnsureBlankValuesAsNull(string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return null;
        }

        return input;
    }
}
