/*
 * Turns a search tree back into text in the "{field} op {value}" grammar. Nested And and Or nodes
 * are written recursively and wrapped in parentheses, and siblings are joined by the parent's
 * kind. For example And[a eq b, Or[c gt 1, d lt 2]] becomes "{a} eq {b} and ({c} gt {1} or {d} lt
 * {2})".
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.IxmeVex.Common.Search;

public static class SearchSerialising
{
    public static string? SerialiseSearchExpression(SearchExpression search_expression)
    {
        var search_items = new List<string>();
        foreach (var search_obj in search_expression)
        {
            // Children of other kinds add nothing.
            switch (search_obj)
            {
                case AndSearchExpression and_search:
                {
                    var search_str = SerialiseSearchExpression(and_search);
                    // A nested node is bracketed even when it has only one child.
                    search_items.Add($"({search_str})");
                }
                    break;

                case OrSearchExpression or_search:
                {
                    var search_str = SerialiseSearchExpression(or_search);
                    search_items.Add($"({search_str})");
                }

                    break;
                case SearchStatement search_statement:
                {
                    var search_str = SerialiseSearchStatement(search_statement);
                    search_items.Add(search_str);
                }
                    break;
            }
        }

        // With two or more items, a parent that is neither And nor Or yields null.
        if (search_items.Count >= 2)
        {
            string? search_str = null;
            switch (search_expression)
            {
                case AndSearchExpression:
                    search_str = string.Join(" and ", search_items);
                    break;
                case OrSearchExpression:
                    search_str = string.Join(" or ", search_items);
                    break;
            }

            return search_str;
        }

        // A single item is returned bare with no combiner, and an empty expression gives null.
        return search_items.FirstOrDefault();
    }

    public static string SerialiseSearchStatement(SearchStatement search_statement) =>
        $"{{{search_statement.Field}}} {SerialiseSearchOperator(search_statement.Comparison)} {{{search_statement.Value}}}";

    public static string SerialiseSearchOperator(SearchOperatorTypes search_type) => search_type switch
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
        _ => "eq"
    };
}
