/*
 * Parses a serialised moniker back into a name and a nullable Guid id. It splits on the last
 * delimiter and requires the id to be either empty or a hyphenated Guid.
 */
namespace PriraTor.Connectors.Norvetra.Library;

public class ItemMonikerGuid : ItemMonikerBase<Guid?>
{
    public static ItemMonikerGuid DeserialiseOrNull(string moniker_string)
    {
        if (string.IsNullOrEmpty(moniker_string))
            return null;
        return Deserialise(moniker_string);
    }

    private static ItemMonikerGuid Deserialise(string moniker_string)
    {
        string name;
        Guid? id;

        // Splitting on the last delimiter lets the name itself contain "||". For example, "A || B
        // || <guid>" gives the name "A || B" and trims the space before the Guid.
        int id_index = moniker_string.LastIndexOf(DELIMITER);
        if (id_index> -1)
        {
            name = moniker_string.Substring(0, id_index).TrimEnd(null);
            id = TryParseGuidAllowingNull(moniker_string.Substring(id_index + DELIMITER_SIZE).TrimStart(null));
        }
        else
        {
            name = "";
            // With no delimiter, the whole string is treated as the id and must parse as a Guid,
            // or the call throws.
            id = TryParseGuidAllowingNull(moniker_string);
        }

        return new ItemMonikerGuid {Name = name, Id = id};
    }

    internal static Guid? TryParseGuidAllowingNull(string input)
    {
        if (string.IsNullOrEmpty(input) == true)
        {
            return null;
        }
        // Format "D" accepts only 32 hex digits with hyphens and no braces. Any other non-empty
        // text throws instead of returning null.
        if (Guid.TryParseExact(input, "D", out Guid result))
        {
            return result;
        }
        throw new ArgumentException("Value '"+input+"' is not a valid ID.");}
}
