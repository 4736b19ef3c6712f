/*
 * Parses the text query language into a SearchExpression tree. A statement has the form {field} op
 * {value}, and statements and bracketed groups are joined with and or or. ParseSearchExpression
 * strips brackets that wrap the whole string and cuts the text at each and/or word the splitter
 * records. It turns each piece into a SearchStatement or, for bracketed pieces, a recursively
 * parsed sub-expression, then picks And or Or by regex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.NetDocuments.Common.Search
{
    public static class SearchParsing
    {
        /// <summary>
        /// A braced field, an operator token and a braced value separated by whitespace, e.g.
        /// {Name} eq {Smith}. Field and value match lazily and may contain braces. The operator
        /// group is optional, so a missing token still matches and later parses as Equals.
        /// </summary>
        private static readonly string SIMPLE_SEARCH_STATEMENT =
            @"({(?<field>([^{}]|\{|\})*?)}\s+(?<operator>(eq|neq|lt|leq|gt|geq|contains|startswith|endswith)?)\s+{(?<value>([^{}]|\{|\})*?)})";

        /// <summary>
        /// Balanced: it spans from a "(" to the ")" that closes it.
        /// </summary>
        private static readonly string ANY_GROUPING = @"(\((?>[^()]+|\((?<depth>)|\)(?<-depth>))*(?(depth)(?!))\))";

        /// <summary>
        /// Matches the whole string as a run of bracketed groups, and/or words and statements.
        /// Because the combine group repeats under +, its Captures keep every and/or word in order.
        /// </summary>
        private static readonly string TOP_COMBINES_SPLITTER =
            $@"^\s*((?<group>{ANY_GROUPING})|(?<combine>\s*(and|or)\s*?)|(?<statement>{SIMPLE_SEARCH_STATEMENT}?))+\s*$";

        /// <summary>
        /// True when the string is operands, each a bracketed group or a statement, joined by and,
        /// e.g. {A} eq {1} and ({B} eq {2} or {C} eq {3}).
        /// </summary>
        private static readonly string TOP_ANDS_SEARCH_STATEMENT =
            $@"^\s*(\s*({ANY_GROUPING}|{SIMPLE_SEARCH_STATEMENT})(\s*and\s*)({ANY_GROUPING}|{SIMPLE_SEARCH_STATEMENT})\s*)+\s*$";

        /// <summary>
        /// The same test for operands joined by or.
        /// </summary>
        private static readonly string TOP_ORS_SEARCH_STATEMENT =
            $@"^\s*(\s*({ANY_GROUPING}|{SIMPLE_SEARCH_STATEMENT})(\s*or\s*)({ANY_GROUPING}|{SIMPLE_SEARCH_STATEMENT})\s*)+\s*$";

        /// <summary>
        /// Exactly one statement, with optional surrounding whitespace.
        /// </summary>
        private static readonly string SEARCH_STATEMENT = $@"^\s*{SIMPLE_SEARCH_STATEMENT}\s*$";

        /// <summary>
        /// The run of ( at the very start; ENDING_BRACKETS finds the run of ) at the very end.
        /// </summary>
        private static readonly string BEGINNING_BRACKETS = @"^[(]+(?=[^(])";
        private static readonly string ENDING_BRACKETS = @"(?<=[^)])[)]+$";

        private static readonly Regex TOP_COMBINES_SPLITTER_REGEX = new Regex(TOP_COMBINES_SPLITTER);

        private static readonly Regex TOP_ANDS_SEARCH_STATEMENT_REGEX = new Regex(TOP_ANDS_SEARCH_STATEMENT);
        private static readonly Regex TOP_ORS_SEARCH_STATEMENT_REGEX = new Regex(TOP_ORS_SEARCH_STATEMENT);
        private static readonly Regex SEARCH_STATEMENT_REGEX = new Regex(SEARCH_STATEMENT);
        private static readonly Regex ANY_GROUPING_REGEX = new Regex(ANY_GROUPING);


        private static readonly Regex BEGINNING_BRACKETS_REGEX = new Regex(BEGINNING_BRACKETS);
        private static readonly Regex ENDING_BRACKETS_REGEX = new Regex(ENDING_BRACKETS);

        public static SearchExpression ParseSearchExpression(string search_string)
        {
            // Null or empty input gives null, not an empty expression.
            if (string.IsNullOrEmpty(search_string)) return null;

            var search_statements = new List<string>();
            var search_objects = new List<SearchObject>();
            SearchExpression search_express = null;

            var beginning_brackets_match = BEGINNING_BRACKETS_REGEX.Match(search_string);
            var opening_brackets = beginning_brackets_match.Value.Count(x => x == '(');
            var ending_backets_match = ENDING_BRACKETS_REGEX.Match(search_string);
            var closing_brackets = ending_backets_match.Value.Count(x => x == ')');
            // Only brackets that enclose the whole string may be stripped. The scan tracks depth
            // between the runs, and each ) lowers bracket_count to the depth it returns to. For
            // (({A} eq {1})), 2 pairs are stripped. For ({A} eq {1}) and ({B} eq {2}), the first
            // inner ) drops depth from 1 to 0, so nothing is stripped.
            var bracket_count = Math.Min(opening_brackets, closing_brackets);
            var depth = opening_brackets;
            for (var i = opening_brackets; i < search_string.Length - closing_brackets && bracket_count > 0; i++)
            {
                if (search_string[i] == '(') depth++;
                else if (search_string[i] == ')') bracket_count = Math.Min(bracket_count, --depth);
            }


            if (bracket_count > 0)
            {
                search_string = search_string.Substring(bracket_count, search_string.Length - 2 * bracket_count);
            }

            if (TOP_ANDS_SEARCH_STATEMENT_REGEX.IsMatch(search_string) ||
                TOP_ORS_SEARCH_STATEMENT_REGEX.IsMatch(search_string))
            {
                // Gathers the combine captures of every match in order; their positions are the
                // cut points.
                var statement_matches = TOP_COMBINES_SPLITTER_REGEX.Matches(search_string);
                var all_matches = new List<Capture>();
                foreach (var m in statement_matches)
                {
                    var match = (Match)m;
                    var combine_group = match.Groups["combine"];
                    if (combine_group.Success)
                    {
                        foreach (Capture capture in combine_group.Captures)
                        {
                            all_matches.Add(capture);
                        }
                    }
                }

                Capture last_capture = null;
                var start_index = 0;
                // Each piece runs from the end of the previous and/or word to the start of this
                // one, and the text after the last word is the final piece. {A} eq {1} and {B} eq
                // {2} yields two statement pieces.
                foreach (var capture in all_matches)
                {
                    if (last_capture != null)
                    {
                        start_index = last_capture.Index + last_capture.Length;
                    }

                    search_statements.Add(search_string.Substring(start_index, capture.Index - start_index));
                    last_capture = capture;
                }

                if (last_capture != null)
                {
                    search_statements.Add(search_string.Substring(last_capture.Index + last_capture.Length));
                }

                foreach (var search_statement in search_statements)
                {
                    // Statement pieces become SearchStatements and pieces containing a bracketed
                    // group are parsed recursively; a piece matching neither is dropped.
                    if (SEARCH_STATEMENT_REGEX.IsMatch(search_statement))
                    {
                        var statement = ParseSearchStatement(search_statement);
                        search_objects.Add(statement);
                    }
                    else if (ANY_GROUPING_REGEX.IsMatch(search_statement))
                    {
                        var expression = ParseSearchExpression(search_statement);
                        search_objects.Add(expression);
                    }
                }
            }
            else if (SEARCH_STATEMENT_REGEX.IsMatch(search_string))
            {
                var statement = ParseSearchStatement(search_string);
                search_objects.Add(statement);
            }

            // The stripped string is tested again. An and-chain gives And, an or-chain gives Or,
            // and anything else, such as a lone statement, is wrapped in a one-child And. With no
            // parsed pieces the result stays null.
            if (search_objects.Any())
            {
                if (TOP_ANDS_SEARCH_STATEMENT_REGEX.IsMatch(search_string))
                    search_express = new AndSearchExpression(search_objects.ToArray());
                else if (TOP_ORS_SEARCH_STATEMENT_REGEX.IsMatch(search_string))
                    search_express = new OrSearchExpression(search_objects.ToArray());
                else
                    search_express = new AndSearchExpression(search_objects.ToArray());
            }

            return search_express;
        }

        /// <summary>
        /// Returns null unless the text is exactly one statement. Escaped braces are unescaped, so
        /// {a\{b} eq {1} gives field a{b, Equals and value 1.
        /// </summary>
        public static SearchStatement ParseSearchStatement(string search_string)
        {
            var match = SEARCH_STATEMENT_REGEX.Match(search_string);
            if (match.Success)
            {
                var field = match.Groups["field"].Value.Replace("\\{", "{").Replace("\\}", "}");
                var comparison = ParseSearchOperator(match.Groups["operator"].Value);
                var value = match.Groups["value"].Value.Replace("\\{", "{").Replace("\\}", "}");
                return new SearchStatement(field, comparison, value);
            }

            return null;
        }

        /// <summary>
        /// Matching is case-sensitive; an empty or unknown token, such as EQ, returns Equals.
        /// </summary>
        public static SearchOperatorTypes ParseSearchOperator(string search_type)
        {
            switch (search_type)
            {
                case "eq":
                    return SearchOperatorTypes.Equals;
                case "neq":
                    return SearchOperatorTypes.NotEquals;
                case "lt":
                    return SearchOperatorTypes.LessThan;
                case "leq":
                    return SearchOperatorTypes.LessThanOrEquals;
                case "gt":
                    return SearchOperatorTypes.GreatherThan;
                case "geq":
                    return SearchOperatorTypes.GreatherThanOrEquals;
                case "contains":
                    return SearchOperatorTypes.Contains;
                case "startswith":
                    return SearchOperatorTypes.StartsWith;
                case "endswith":
                    return SearchOperatorTypes.EndsWith;
            }

            return SearchOperatorTypes.Equals;
        }
    }
}
