/*
 * Turns a search expression tree back into the brace-and-operator text that SearchParsing reads.
 * SerialiseSearchExpression walks the children and recurses into nested and/or expressions,
 * wrapping each in parentheses. It writes each statement through SerialiseSearchStatement and
 * SerialiseSearchOperator, then joins the pieces with the parent's connective.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Search
{
    public static class SearchSerialising
    {
        public static string SerialiseSearchExpression(SearchExpression search_expression)
        {
            var search_strings = new List<string>();
            // search_expression must not be null, because foreach over null throws. Children that
            // are null or of any other type match no case and are skipped.
            foreach (var obj in search_expression)
            {
                switch (obj)
                {
                    case AndSearchExpression and:
                        {
                            string internal_search = SerialiseSearchExpression(and);
                            search_strings.Add("(" + internal_search + ")");
                            break;
                        }
                    case OrSearchExpression or:
                        {
                            string internal_search = SerialiseSearchExpression(or);
                            search_strings.Add("(" + internal_search + ")");
                            break;
                        }
                    case SearchStatement ss:
                        {
                            search_strings.Add(SerialiseSearchStatement(ss));
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }

            // Two or more pieces are joined with " and " or " or "; an expression of any other
            // type yields null here. A single piece is returned without brackets, and no pieces
            // gives null.
            if (search_strings.Count >= 2)
            {
                string newSearchText = null;
                if (search_expression is AndSearchExpression)
                {
                    newSearchText = string.Join(" and ", search_strings);
                }
                else if (search_expression is OrSearchExpression)
                {
                    newSearchText = string.Join(" or ", search_strings);
                }

                return newSearchText;
            }
            else
            {
                return search_strings.FirstOrDefault();
            }
        }

        public static string SerialiseSearchStatement(SearchStatement search_statement)
        {
            string comparison = SerialiseSearchOperator(search_statement.Comparison);
            // Field and value are written between braces as they are, so subject, Contains, hi
            // gives "{subject} contains {hi}".
            return $@"{{{search_statement.Field}}} {comparison} {{{search_statement.Value}}}";
        }

        public static string SerialiseSearchOperator(SearchOperatorTypes search_type)
        {
            // Each name is one that ParseSearchOperator maps back to the same value; unknown
            // values fall back to "eq".
            switch (search_type)
            {
                case SearchOperatorTypes.Equals:
                    return "eq";
                case SearchOperatorTypes.NotEquals:
                    return "neq";
                case SearchOperatorTypes.LessThan:
                    return "lt";
                case SearchOperatorTypes.LessThanOrEquals:
                    return "leq";
                case SearchOperatorTypes.GreaterThan:
                    return "gt";
                case SearchOperatorTypes.GreaterThanOrEquals:
                    return "geq";
                case SearchOperatorTypes.Contains:
                    return "contains";
                case SearchOperatorTypes.NotContains:
                    return "not contains";
                case SearchOperatorTypes.StartsWith:
                    return "startswith";
                case SearchOperatorTypes.NotStartsWith:
                    return "not startswith";
                case SearchOperatorTypes.EndsWith:
                    return "endswith";
                case SearchOperatorTypes.NotEndsWith:
                    return "not endswith";
                default:
                    return "eq";
            }
        }
    }
}
