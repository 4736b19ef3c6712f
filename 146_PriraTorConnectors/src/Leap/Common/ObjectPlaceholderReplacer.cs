/*
 * Fills a template by replacing each {Name} or {Name(format)} token with a value read from an
 * object. Decimals and doubles are formatted with a number format, and failures to read or format
 * a value are logged as warnings instead of being thrown.
 */
using System;
using System.Text.RegularExpressions;
using PriraTor.Connectors.Shared.Core;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Leap.Common;

public class ObjectPlaceholderReplacer
{
    public static string Replace(ILogger context, string value_format, object query_object)
    {
        MatchEvaluator match_evaluator = (match) =>
        {
            string property_name = match.Groups[1].Value;
            string user_format = "";

            // Splits a token such as Amount(0.0) into the property Amount and the format 0.0. A
            // token without parentheses keeps an empty format, so the default applies.
            if (property_name.Contains("("))
            {
                user_format = Regex.Replace(property_name,
                        "^.*?\\(([^\\)]+)\\)$",
                        "$1");
                property_name = Regex.Replace(property_name,
                        "^(.*?)\\([^\\)]+\\)$",
                        "$1");
            }

            // get property value
            return GetFormattedObjectPropertyValue(context, query_object, property_name, user_format);
        };

        // A token needs at least one character between the braces, so {} is left as it is. A null
        // template yields an empty string.
        var results = Regex.Replace(value_format ?? string.Empty,
            "\\{([^\\}]+)\\}",
            match_evaluator,
            RegexOptions.IgnoreCase);

        return results;
    }

    public static string GetPropertyName(string property_name)
    {
        var result = Regex.Match(property_name, "^[^\\(]+").Value;

        return result;
    }

    public static string GetUserFormat(string property_name)
    {
        // For example, Amount(0.00) gives 0.00. If the text does not end in a closing parenthesis,
        // the result is empty.
        string result = Regex.Match(property_name, @"(?<=\()[^\)]+(?=\)$)").Value;

        return result;
    }

    public static string? GetFormattedObjectPropertyValue(ILogger logger, object input_object, string property_name,
        string user_format)
    {
        object? value = null;

        try
        {
            // get data from provided class
            value = new InstancePropertyReader(property_name, ['/'], false).ReadValue(input_object);

            // Handle number format
            if (value is decimal value_as_decimal)
            {
                // set up default format
                if (string.IsNullOrEmpty(user_format))
                {
                    user_format = "0.00";
                }

                // ToString(format) uses the current culture, so with the default 0.00 a value of
                // 3.14159 becomes 3.14 or 3,14 depending on the locale.
                value = value_as_decimal.ToString(user_format);
            }
            else if (value is double value_as_double)
            {
                // set up default format
                if (string.IsNullOrEmpty(user_format))
                {
                    user_format = "0.00";
                }

                value = value_as_double.ToString(user_format);
            }
        }
        catch (Exception e)
        {
            // If ReadValue throws, value is still null and null is returned. If only the
            // formatting fails, the unformatted value is returned instead.
            logger.LogWarning(e, e.ToString());
        }

        return value?.ToString();
    }
}
