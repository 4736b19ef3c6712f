namespace PriraTor.Connectors.IxmeVex.Common;

using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Shared.Core;

using Microsoft.Extensions.Logging;

using System;
using System.Text.RegularExpressions;

/// <summary>
/// Object Placeholder Replacer
/// </summary>
public class ObjectPlaceholderReplacer
{
    /// <summary>
    /// Replaces all {property} placeholders with the formatted property values of the query object
    /// </summary>
    /// <param name="context"></param>
    /// <param name="value_format"> the property string format to replace e.g. "{CustomField(MMM yyyy)}"</param>
    /// <param name="query_object"></param>
    /// <returns></returns>
    public static string Replace(IContextBase context, string value_format, object query_object)
    {
        // Each {..} match is replaced by the property value; a missing value yields null, which
        // Regex.Replace inserts as empty text.
        var match_evaluator = new MatchEvaluator(
            (match) =>
            {
                string first_match = match.Groups[1].Value;
                var user_format = "";

                // check if it contains user specified output format, e.g. matter(MMM yyyy)
                if (first_match.Contains("("))
                {
                    // For "dob(yyyy-MM-dd)" the first pattern yields "yyyy-MM-dd" and the second
                    // yields "dob"; the format must be the final parenthesised part.
                    user_format = Regex.Replace(first_match, @"^.*?\(([^\)]+)\)$", "$1");
                    first_match = Regex.Replace(first_match, @"^(.*?)\([^\)]+\)$", "$1");
                }

                return GetFormattedObjectPropertyValue(context, query_object, first_match, user_format)!;
            });

        // Pattern to match {property} OR {property(format)}, e.g. {matter.dob(yyyy-MM-dd)}
        string patt = @"\{([^\}]+)\}";
        // A null template is treated as empty, so the result is "" rather than an exception.
        return Regex.Replace(value_format ?? string.Empty, patt, match_evaluator, RegexOptions.IgnoreCase);
    }

    /// <summary>
    /// For "matter.dob(yyyy-MM-dd)" this returns "matter.dob"; for input starting with "(" it
    /// returns "".
    /// </summary>
    public static string GetPropertyName(string property_name)
    {
        // take everything except the output format after ( e.g. matter.dob(yyyy-MM-dd)
        var patt_prop_name = @"^[^\(]+"; 
        return Regex.Match(property_name, patt_prop_name).Value;
    }

    public static string GetUserFormat(string property_name)
    {
        // Only a format closed by the final ")" is taken; for "a(b)" the result is "b", and for
        // "a(b)c" it is "".
        var patt_user_format = @"(?<=\()[^\)]+(?=\)$)";
        return Regex.Match(property_name, patt_user_format).Value;
    }

    public static string? GetFormattedObjectPropertyValue(IContextBase context, object input_object, string property_name, string user_format)
    {
        object? output_value = null;

        try
        {
            // The path is split on '/', so nested properties are written as "a/b".
            output_value = new InstancePropertyReader(property_name, ['/']).ReadValue(input_object);
            
            // value and specified number format
            if (output_value is decimal value && !string.IsNullOrEmpty(user_format))
            {
                output_value = value.ToString(user_format);
            }
            // value and number format is empty - set default of two decimal places
            else if(output_value is decimal value2 && string.IsNullOrEmpty(user_format))
            {
                // Decimals and doubles without a format default to two places, so 3.456 becomes
                // "3.46". Dates honour user_format; other types ignore it.
                output_value = value2.ToString("0.00");
            }
            // value and specified number format
            else if(output_value is double value3 && !string.IsNullOrEmpty(user_format))
            {
                output_value = value3.ToString(user_format);
            }
            // value and number format is empty - set default of two decimal places
            else if (output_value is double value4 && string.IsNullOrEmpty(user_format))
            {
                output_value = value4.ToString("0.00");
            }
            // date value and specified date format
            else if (output_value is DateTime date_value && !string.IsNullOrEmpty(user_format))
            {
                output_value = date_value.ToString(user_format);
            }
            else if (output_value is DateTimeOffset date_offset_value && !string.IsNullOrEmpty(user_format))
            {
                output_value = date_offset_value.ToString(user_format);
            }
        }
        catch (Exception ex)
        {
            // Read or format failures are logged and produce null instead of propagating.
            context.Logger.LogWarning(ex, $"{ex.ToString()}");
        }

        if (output_value == null)
        {
            return null;
        }

        return output_value.ToString();
    }
}
