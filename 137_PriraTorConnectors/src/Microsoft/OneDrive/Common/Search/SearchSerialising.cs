/*
 * Writes a search tree back in the text form that SearchParsing reads. Statements become "{field}
 * op {value}", and nested And or Or groups are wrapped in brackets. Siblings are joined by " and "
 * or " or " according to the parent group's type, so an And of a statement and an Or gives "{a} eq
 * {1} and ({b} eq {2} or {c} eq {3})".
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.Microsoft.OneDrive.Common.Search
{
    public static class SearchSerialising
    {
        public static string SerialiseSearchExpression(SearchExpression search_expression)
        {
            var words = new List<string>();

            // Children of other SearchObject types add nothing.
            foreach (var obj in search_expression)
            {
                if (obj is AndSearchExpression and_expr)
                {
                    string subexpression = SerialiseSearchExpression(and_expr);
                    words.Add($"({subexpression})");
                }
                else if (obj is OrSearchExpression or_expr)
                {
                    string subexpression = SerialiseSearchExpression(or_expr);
                    words.Add($"({subexpression})");
                }
                else if (obj is SearchStatement simple_expr)
                {
                    words.Add(SerialiseSearchStatement(simple_expr));
                }
            }

            // With fewer than two parts no connector is needed, so a single part is returned bare
            // and an empty group gives null.
            if (words.Count >= 2)
            {
                string? ret = null;
                if (search_expression is AndSearchExpression)
                    ret = string.Join(" and ", words);
                else if (search_expression is OrSearchExpression)
                    ret = string.Join(" or ", words);

                return ret;
            }
            else
            {
                return words.FirstOrDefault();
            }
        }

        public static string SerialiseSearchStatement(SearchStatement search_statement)
        {
            // The doubled braces print literal ones, so Field "Name", Contains and Value "x" give
            // "{Name} contains {x}".
            return $"{{{search_statement.Field}}} {SerialiseSearchOperator(search_statement.Comparison)} {{{search_statement.Value}}}";
        }

        public static string SerialiseSearchOperator(SearchOperatorTypes search_type)
        {
            // Unknown values fall back to "eq", matching the Equals default used in parsing.
            return search_type switch
            {
                SearchOperatorTypes.Equals => "eq",
                SearchOperatorTypes.NotEquals => "neq",
                SearchOperatorTypes.LessThan => "lt",
                SearchOperatorTypes.LessThanOrEquals => "leq",
                SearchOperatorTypes.GreaterThan => "gt",
                SearchOperatorTypes.GreaterThanOrEquals => "geq",
                SearchOperatorTypes.Contains => "contains",
                SearchOperatorTypes.StartsWith => "startswith",
                SearchOperatorTypes.EndsWith => "endswith",
                _ => "eq"
            };
        }
    }
}
