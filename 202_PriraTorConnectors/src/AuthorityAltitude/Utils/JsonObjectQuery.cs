/*
 * Walks a dot-separated path through nested JSON objects, matching names case-insensitively, and
 * returns the raw value of the leaf, or the JSON text when the leaf is an object or array.
 */
using Newtonsoft.Json.Linq;

namespace PriraTor.Connectors.AuthorityAltitude.Utils;

internal static class JsonObjectQuery
{
    public static object? GetValueByPath(JObject source, string property_path)
    {
        JToken current = source;
        var properties = property_path.Split('.');

        foreach (var property in properties)
        {
            // A missing name, or a step that is not an object (an array, for example), ends the
            // walk with null.
            if (current is JObject obj && obj.TryGetValue(property, StringComparison.CurrentCultureIgnoreCase, out var value) && value != null)
            {
                current = value;
            }
            else
            {
                return null;
            }
        }

        if (current is JValue jValue)
        {
            return jValue.Value;
        }

        return current.ToString();
    }
}
