// Missing from the shipped part: the display/hidden value formatter the search action calls, as 202's copy holds it.
using PriraTor.Connectors.Shared.Core;
using Microsoft.Extensions.Logging;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Common;

/// <summary>
/// A text formatter for JSON documents according to a simple text format patter.
/// <remarks>A format pattern is a string that contains JSON path expressions between curly braces that can be replaced
/// by the values of JSON document elements associated with said JSON path.</remarks>
/// </summary>
/// <example>
/// <code>
///  {
///     "Name": { "First": "Joe", "Middle": "M", "Last": {"Prefix": null, "Family": "Blogs" }}
///  }
/// </code>
/// <para>Single value format - results with 'Blogs-Joe'</para>
/// <code>{$.Name.Last.Family}-{First}"</code>
/// <para>Nullable valueformat - results with 'BlogsJoe'</para>
/// <code>{$.Name.Last.Prefix}{Family}{First}"</code>
/// </example>
internal class ObjectPlaceholderReplacer
{
    /// <summary>
    /// Placeholders may carry a format in parentheses, for example {Amount(0.0)}. Property paths
    /// use '/' as their separator.
    /// </summary>
    public static string Replace(ILogger logger, string value_format, object query_object)
    {
        MatchEvaluator match_evaluator = (Match match) =>
        {
            var property_name = match.Groups[1].Value;
            var user_format = "";

            if (property_name.Contains("("))
            {
                // Both patterns need the closing parenthesis at the end. Otherwise the text stays
                // as it is and the whole thing, parenthesis included, is used as the property
                // name.
                user_format = Regex.Replace(property_name, @"^.*?\(([^\)]+)\)$", "$1");
                property_name = Regex.Replace(property_name, @"^(.*?)\([^\)]+\)$", "$1");
            }

            return GetFormattedObjectPropertyValue(logger, query_object, property_name, user_format)!;
        };

        return Regex.Replace(value_format ?? string.Empty, @"\{([^\}]+)\}", match_evaluator, RegexOptions.IgnoreCase);
    }

    /// <summary>
    /// Keys are the property names with any format removed. Two placeholders naming the same
    /// property make ToDictionary throw ArgumentException.
    /// </summary>
    public static Dictionary<string, string?>? GenerateDictionary(ILogger logger, string value_format, object query_object)
    {
        var matches = Regex.Matches(value_format ?? string.Empty, @"\{([^\}]+)\}", RegexOptions.IgnoreCase);

        // Regex.Matches never returns null, so a format with no placeholders gives an empty
        // dictionary.
        if (matches == null)
        {
            return null;
        }

        return matches.Cast<Match>().Select(match =>
        {
            var property_name = match.Groups[1].Value;
            var user_format = "";

            if (property_name.Contains("("))
            {
                user_format = Regex.Replace(property_name, @"^.*?\(([^\)]+)\)$", "$1");
                property_name = Regex.Replace(property_name, @"^(.*?)\([^\)]+\)$", "$1");
            }

            var value = GetFormattedObjectPropertyValue(logger, query_object, property_name, user_format);
            return (property_name, value);
        }).ToDictionary(x => x.property_name, x => x.value);
    }

    public static string? GetPropertyName(string property_name)
    {
        return Regex.Match(property_name, @"^[^\(]+").Value;
    }

    public static string? GetUserFormat(string property_name)
    {
        return Regex.Match(property_name, @"(?<=\()[^\)]+(?=\)$)").Value;
    }

    public static string? GetFormattedObjectPropertyValue(ILogger logger, object input_object, string property_name, string user_format)
    {
        object? value = null;

        try
        {
            var instance_property_reader = new InstancePropertyReader(property_name, new[] { '/' }, false);
            value = instance_property_reader.ReadValue(input_object);

            if (value is decimal decimal_value)
            {
                if (string.IsNullOrEmpty(user_format))
                {
                    // Numbers with no format get two decimals in the current culture, for example
                    // 3.456m becomes "3.46".
                    user_format = "0.00";
                }

                value = decimal_value.ToString(user_format);
            }
            else if (value is double double_value)
            {
                if (string.IsNullOrEmpty(user_format))
                {
                    user_format = "0.00";
                }

                value = double_value.ToString(user_format);
            }
        }
        catch (Exception ex)
        {
            // Any failure to read the value is logged, and the placeholder becomes empty.
            logger.LogWarning(ex, ex.ToString());
        }

        return value?.ToString();
    }
}
