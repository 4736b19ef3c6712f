using System.Text.RegularExpressions;
using PriraTor.Connectors.Sdk.Client;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.iManageWork.Client
{
  internal class QueryBuilder
  {
    private const string PLACEHOLDER_DELIMITER = "~";
    private const string PLACEHOLDER_DELIMITER_ESCAPED = "~~";
    private const string LOOKUP_DELIMITER = "/";
    private const string LOOKUP_DELIMITER_ESCAPED = "~/";
    public const string LOOKUP_SPLITTER = @"(?<!~)/";

    public static string EscapeLookupQueryString(IContext context, string lookup_query_string)
    {
      // Slashes are the delimiter and must be escaped
      // Escape placeholders if necessary - if they return "/" then escape that
      // However, don't escape path placeholders, because they are escaped when they am constructed!

      var query_parts = lookup_query_string.Split('/');
      for (var part_index = 0; part_index < query_parts.Length; part_index++)
      {
        var query_part = query_parts[part_index];
        context.Logger.LogDebug("Query part before escaping = " + query_part);

        // A leading "~" is included in the match, so a path placeholder's marker is seen after
        // replacement and stripped.
        var matches = Regex.Matches(query_part, @"~?<<[^>]+>>");
        // Process them in reverse to not mess up the indexes!
        for (var i = matches.Count - 1; i >= 0; i--)
        {
          var match = matches[i];
          var placeholder = match.Value;
          placeholder = context.ReplacePlaceholders(placeholder);
          // A value beginning with "~" is taken as already escaped; only the leading marker is
          // dropped.
          if (placeholder.StartsWith(PLACEHOLDER_DELIMITER))
          {
            // Path placeholder...data was already escaped when it was constructed!
            placeholder = placeholder.Remove(startIndex: 0, count: 1);
          }
          else
          {
            placeholder = EscapeString(placeholder);
          }

          query_part = query_part.Remove(match.Index, match.Length);
          query_part = query_part.Insert(match.Index, placeholder);
        }

        query_parts[part_index] = query_part;

        context.Logger.LogDebug("Query after before escaping = " + query_part);
      }

      // Splitting happens on every "/" before placeholders are replaced, so slashes inside
      // replaced values stay escaped within their part.
      return lookup_query_string = String.Join("/", query_parts);
    }

    public static string EscapeString(string field_value)
    {
      // Null and empty values are returned unchanged.
      if (!String.IsNullOrEmpty(field_value))
      {
        // "~" is doubled first; otherwise the "~" added before "/" would be doubled too, e.g.
        // "a/b" would become "a~~/b" instead of "a~/b".
        return field_value
          .Replace(PLACEHOLDER_DELIMITER, PLACEHOLDER_DELIMITER_ESCAPED)
          .Replace(LOOKUP_DELIMITER, LOOKUP_DELIMITER_ESCAPED);
      }

      return field_value;
    }

    public static string UnescapeString(string field_value)
    {
      // Null and empty values are returned unchanged.
      if (!String.IsNullOrEmpty(field_value))
      {
        // This reverses EscapeString in the opposite order, e.g. "a~/b" gives "a/b" and "x~~y"
        // gives "x~y".
        return field_value
          .Replace(PLACEHOLDER_DELIMITER_ESCAPED, PLACEHOLDER_DELIMITER)
          .Replace(LOOKUP_DELIMITER_ESCAPED, LOOKUP_DELIMITER);
      }

      return field_value;
    }
  }
}
