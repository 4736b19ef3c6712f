/*
 * Writes a search tree back into the text form SearchParsing reads: each statement becomes {field}
 * operator {value}, nested and/or expressions go inside brackets, and sibling segments are joined
 * with ' and ' or ' or ' according to the parent expression's type.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Common.Search;

public static class SearchSerialising
{
    public static string SerialiseSearchExpression(SearchExpression search_expression)
    {
        var text_segments = new List<string>();
        foreach (SearchObject search_object in search_expression)
        {
            if (search_object is AndSearchExpression and_expression)
            {
                string result = SerialiseSearchExpression(and_expression);
                text_segments.Add($"({result})");
            }
            else if (search_object is OrSearchExpression or_expression)
            {
                string result = SerialiseSearchExpression(or_expression);
                text_segments.Add($"({result})");
            }
            else if (search_object is SearchStatement search_statement)
            {
                text_segments.Add($"{SerialiseSearchStatement(search_statement)}");
            }
        }

        // A single segment is returned without a joining word or outer brackets, and an expression
        // with no items gives null.
        if (text_segments.Count >= 2)
        {
            string? result = null;
            if (search_expression is AndSearchExpression)
            {
                result = string.Join($" and ", text_segments);
            }
            else if (search_expression is OrSearchExpression)
            {
                result = string.Join($" or ", text_segments);
            }

            return result;
        }

        return text_segments.FirstOrDefault();
    }

    public static string SerialiseSearchStatement(SearchStatement search_statement)
    {
        // The doubled braces are literal braces, so Field 'Name', Contains and Value 'Smith' give
        // '{Name} contains {Smith}'.
        return $"{{{search_statement.Field}}} {SerialiseSearchOperator(search_statement.Comparison)} {{{search_statement.Value}}}";
    }

    /// <summary>
    /// Unknown operator values fall back to 'eq', whereas parsing throws on an unknown word.
    /// </summary>
    public static string SerialiseSearchOperator(SearchOperatorTypes search_type)
    {
        return search_type switch
        {
            SearchOperatorTypes.Equals => "eq",
            SearchOperatorTypes.NotEquals => "neq",
            SearchOperatorTypes.LessThan => "lt",
            SearchOperatorTypes.LessThanOrEquals => "leq",
            SearchOperatorTypes.GreatherThan => "gt",
            SearchOperatorTypes.GreatherThanOrEquals => "geq",
            SearchOperatorTypes.Contains => "contains",
            SearchOperatorTypes.StartsWith => "startswith",
            SearchOperatorTypes.EndsWith => "endswith",
            _ => "eq",
        };
    }
}
