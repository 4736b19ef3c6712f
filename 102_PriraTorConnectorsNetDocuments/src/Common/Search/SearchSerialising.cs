/*
 * Turns a search expression tree back into the text form SearchParsing reads. Statements become
 * {field} op {value}, nested And and Or expressions are wrapped in parentheses, and siblings are
 * joined with and or or according to the parent's type.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.NetDocuments.Common.Search
{
    public static class SearchSerialising
    {
        /// <summary>
        /// Children are written in order. Nested And and Or children are always parenthesised, even
        /// with one child, and children of any other type are skipped. With one piece, that piece
        /// is returned as is, and with none the result is null.
        /// </summary>
        public static string SerialiseSearchExpression(SearchExpression search_expression)
        {
            var search_pieces = new List<string>();
            foreach (var search_object in search_expression)
            {
                switch (search_object)
                {
                    case AndSearchExpression search_expression1:
                        var ands_string = SerialiseSearchExpression(search_expression1);
                        search_pieces.Add($"({ands_string})");
                        break;
                    case OrSearchExpression search_expression1:
                        var ors_string = SerialiseSearchExpression(search_expression1);
                        search_pieces.Add($"({ors_string})");
                        break;
                    case SearchStatement search_statement:
                        search_pieces.Add(SerialiseSearchStatement(search_statement));
                        break;
                }
            }

            // Two or more pieces are joined by the word matching this expression's own type, so an
            // And of two statements gives {A} eq {1} and {B} eq {2}; any other expression type
            // gives null.
            if (search_pieces.Count >= 2)
            {
                string final_string = null;
                switch (search_expression)
                {
                    case AndSearchExpression _:
                        final_string = string.Join(" and ", search_pieces);
                        break;
                    case OrSearchExpression _:
                        final_string = string.Join(" or ", search_pieces);
                        break;
                }

                return final_string;
            }

            return search_pieces.FirstOrDefault();
        }

        public static string SerialiseSearchStatement(SearchStatement search_statement)
        {
            var search_statement_type = SerialiseSearchOperator(search_statement.Comparison);
            // Doubled braces are literal braces, so Name, Equals and Smith give {Name} eq {Smith}.
            return $"{{{search_statement.Field}}} {search_statement_type} {{{search_statement.Value}}}";
        }

        /// <summary>
        /// Inverse of ParseSearchOperator; a value outside the enum gives eq.
        /// </summary>
        public static string SerialiseSearchOperator(SearchOperatorTypes search_type)
        {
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
                case SearchOperatorTypes.GreatherThan:
                    return "gt";
                case SearchOperatorTypes.GreatherThanOrEquals:
                    return "geq";
                case SearchOperatorTypes.Contains:
                    return "contains";
                case SearchOperatorTypes.StartsWith:
                    return "startswith";
                case SearchOperatorTypes.EndsWith:
                    return "endswith";
            }

            return "eq";
        }
    }
}
