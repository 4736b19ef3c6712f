// Written for the build: escapes a value placed in a search query string (quotes and backslashes).
namespace PriraTor.Connectors.VelviNix.Ecm.Library;

internal static class QueryBuilder
{
    public static string EscapeString(string value)
    {
        return (value ?? "").Replace("\\", "\\\\").Replace("'", "\\'").Replace("\"", "\\\"");
    }
}
