using PriraTor.Connectors.AuthorityAltitude.Utils;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.AuthorityAltitude.Utils;

/// <summary>
/// A text formatter for a JSON document based on a simple text format patter.
/// <remarks>A format pattern is a string that contains JSON path expressions between curly braces that can be replaced
/// by the values of document elements associated with said JSON path.</remarks>
/// </summary>
/// <example>
/// <code>
/// {
///    "Name": { "First": "Joe", "Middle": "M", "Last": {"Prefix": null, "Family": "Blogs" }}
/// }
/// </code>
/// <para>Single value format - results with 'Blogs-Joe'</para>
/// <code>{$.Name.Last.Family}-{First}</code>
///
/// <para>Nullable valueformat - results with 'BlogsJoe'</para>
/// <code>{$.Name.Last.Prefix}{Family}{First}"</code>
/// </example>
internal sealed class JsonPathPlaceholderReplacer
{
    private readonly ILogger _logger;
    private readonly string _valueFormat;

    /// <summary>
    /// The format is kept as given and is matched again on every Replace call.
    /// </summary>
    public JsonPathPlaceholderReplacer(ILogger logger, string value_format)
    {
        _logger = logger;
        _valueFormat = value_format;
    }

    public string Replace(JObject item)
    {
        MatchEvaluator match_evaluator = (Match match) => GetPlaceholderValue(match, item);

        // A brace cannot be nested or escaped, and any text with no matching closing brace is left
        // as it is.
        return Regex.Replace(_valueFormat, @"\{([^\}]+)\}", match_evaluator, RegexOptions.IgnoreCase);
    }

    private string GetPlaceholderValue(Match match, JObject item)
    {
        var property_input = match.Groups[1].Value;

        if (IsJsonPath(property_input))
        {
            // A missing path gives null, which Regex.Replace puts in as empty text, so {Prefix}
            // with a null value vanishes as the example shows.
            return GetPropertyByPath(property_input, item)!;
        }

        return GetPropertyByName(property_input, item)!;
    }

    private static bool IsJsonPath(string input)
    {
        // A name holding a dot is also treated as a path, so a top-level property whose name
        // contains a dot is looked up as a path.
        return input.StartsWith("$") || input.Contains(".");
    }

    private string? GetPropertyByPath(string property_path, JObject item)
    {
        try
        {
            // SelectToken throws for a malformed path. That is logged, and the placeholder becomes
            // empty.
            var data = item.SelectToken(property_path);
            if (data != null)
            {
                // A JSON null gives an empty string, and objects give indented JSON text.
                return data.ToString();
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning("Replace JSON path '{JsonPath}' placeholder failed. Ex={Exception}", property_path, ex);
        }

        return null;
    }

    private string? GetPropertyByName(string property_name, JObject item)
    {
        try
        {
            // Only top-level properties, with case-insensitive matching that depends on the
            // culture.
            if (item.TryGetValue(property_name, StringComparison.CurrentCultureIgnoreCase, out var data))
            {
                return data.ToString();
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning("Replace JSON property '{JsonProperty}' placeholder failed. Ex={Exception}", property_name, ex);
        }

        return null;
    }
}
