/*
 * Parses search text such as "{Name} eq {x} and ({Size} gt {5} or {Type} contains {doc})" into a
 * tree of SearchStatement leaves under And and Or groups. ParseSearchExpression first strips
 * brackets that wrap the whole input. If the remaining text is a top-level and-chain or or-chain,
 * it cuts the text at each top-level connector and parses each piece either as a statement or,
 * recursively, as a bracketed group. A lone statement is wrapped in a one-child And group, and
 * input that yields no clauses gives null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.Microsoft.OneDrive.Common.Search
{
    public static class SearchParsing
    {
        /// <summary>
        /// A condition is a braced field, an operator word and a braced value separated by
        /// whitespace, as in "{Name} eq {report}". The field and value are matched lazily up to
        /// their closing brace.
        /// </summary>
        private static readonly string SIMPLE_SEARCH_STATEMENT = @"({(?<field>([^{}]|\{|\})*?)}\s+(?<operator>(eq|neq|lt|leq|gt|geq|contains|startswith|endswith)?)\s+{(?<value>([^{}]|\{|\})*?)})";   // (field operator value) -> single search condition
        /// <summary>
        /// A bracketed group up to its own matching ")", so nested groups are taken whole.
        /// </summary>
        private static readonly string ANY_GROUPING = @"(\((?>[^()]+|\((?<depth>)|\)(?<-depth>))*(?(depth)(?!))\))";      // any statement in brackets <will work with mutlilayers which is which is the desired intent>
        /// <summary>
        /// Anchored to the whole string, so Matches yields at most one match. The group alternative
        /// is tried first and takes a bracketed group whole, so the combine group records only
        /// top-level "and" or "or" connectors.
        /// </summary>
        private static readonly string TOP_COMBINES_SPLITTER = @$"^\s*((?<group>{ANY_GROUPING})|(?<combine>\s*(and|or)\s*?)|(?<statement>{SIMPLE_SEARCH_STATEMENT}?))+\s*$";
        /// <summary>
        /// True when the top level of the text joins statements or bracketed groups with "and".
        /// Connectors inside a bracketed group are hidden by ANY_GROUPING.
        /// </summary>
        private static readonly string TOP_ANDS_SEARCH_STATEMENT = @$"^\s*(\s*({ANY_GROUPING}|{SIMPLE_SEARCH_STATEMENT})(\s*and\s*)({ANY_GROUPING}|{SIMPLE_SEARCH_STATEMENT})\s*)+\s*$";
        private static readonly string TOP_ORS_SEARCH_STATEMENT = @$"^\s*(\s*({ANY_GROUPING}|{SIMPLE_SEARCH_STATEMENT})(\s*or\s*)({ANY_GROUPING}|{SIMPLE_SEARCH_STATEMENT})\s*)+\s*$";
        private static readonly string SEARCH_STATEMENT = @$"^\s*{SIMPLE_SEARCH_STATEMENT}\s*$";
        /// <summary>
        /// Matches the leading run of "(". The lookahead stops a string made only of brackets from
        /// matching.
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

        public static SearchExpression? ParseSearchExpression(string search_string)
        {
            if (string.IsNullOrEmpty(search_string))
                return null;

            var split_search_statements = new List<string>();
            var clauses = new List<SearchObject>();
            SearchExpression? search_term = null;

            // test for allowable possiblity of outer brackets where they have been opened and closed an equal amount of times
            var opening_brackets = BEGINNING_BRACKETS_REGEX.Match(search_string).Value.Count(x => x == '(');
            var closing_brackets = ENDING_BRACKETS_REGEX.Match(search_string).Value.Count(x => x == ')');
            int bracket_pairs = Math.Min(opening_brackets, closing_brackets);
            // Scans the text between the two bracket runs, starting at depth opening_brackets.
            // Every ")" lowers the depth and caps bracket_pairs at it, so a leading "(" that
            // closes before the end is not stripped. Example: "(({a} eq {b}))" keeps 2 pairs and
            // becomes "{a} eq {b}". In "({a} eq {b}) and ({c} eq {d})" the count drops to 0 at the
            // first ")", and the text is left as it is.
            for (int i = opening_brackets, depth = opening_brackets; i < search_string.Length - closing_brackets && bracket_pairs > 0; i++)
            {
                if (search_string[i] == '(') depth++;
                else if (search_string[i] == ')') bracket_pairs = Math.Min(bracket_pairs, --depth);
            }
            if (bracket_pairs > 0)
            {
                // Removes bracket_pairs characters from each end.
                search_string = search_string.Substring(bracket_pairs, search_string.Length - 2 * bracket_pairs);
            }

            // parse sub queries
            if (TOP_ANDS_SEARCH_STATEMENT_REGEX.IsMatch(search_string) || TOP_ORS_SEARCH_STATEMENT_REGEX.IsMatch(search_string))
            {
                // and's and or's
                var matches = TOP_COMBINES_SPLITTER_REGEX.Matches(search_string);
                var combines = new List<Capture>();

                foreach (Match match in matches)
                {
                    var combine_group = match.Groups["combine"];
                    if (combine_group.Success)
                    {
                        foreach (Capture capture in combine_group.Captures)
                        {
                            combines.Add(capture);
                        }
                    }
                }

                Capture? last_capture = null;
                int last_length = 0;
                // Each piece runs from the end of the previous connector to the start of the next
                // one. The text after the last connector is added afterwards, so n connectors give
                // n + 1 pieces.
                foreach (var combine in combines)
                {
                    if (last_capture != null)
                    {
                        last_length = last_capture.Index + last_capture.Length;
                    }

                    split_search_statements.Add(search_string.Substring(last_length, combine.Index - last_length));

                    last_capture = combine;
                }

                if (last_capture != null)
                {
                    split_search_statements.Add(search_string.Substring(last_capture.Index + last_capture.Length));
                }

                // parse sub queries
                foreach (var term in split_search_statements)
                {
                    // A piece that is exactly one condition becomes a SearchStatement. A piece
                    // containing a bracketed group is parsed recursively into a nested group, and
                    // anything else is skipped.
                    if (SEARCH_STATEMENT_REGEX.IsMatch(term))
                    {
                        var clause = ParseSearchStatement(term);
                        clauses.Add(clause!);
                    }
                    else if (ANY_GROUPING_REGEX.IsMatch(term))
                    {
                        var clause = ParseSearchExpression(term);
                        clauses.Add(clause!);
                    }
                }
            }
            else if (SEARCH_STATEMENT_REGEX.IsMatch(search_string))
            {
                // search query
                var clause = ParseSearchStatement(search_string);
                clauses.Add(clause!);
            }

            // build expression for sub queries
            if (clauses.Any())
            {
                // The and-pattern is tested before the or-pattern. When neither matches, the only
                // clause came from the lone-statement branch and is wrapped in an And group.
                if(TOP_ANDS_SEARCH_STATEMENT_REGEX.IsMatch(search_string))
                    search_term = new AndSearchExpression(clauses.ToArray());
                else if(TOP_ORS_SEARCH_STATEMENT_REGEX.IsMatch(search_string))
                    search_term = new OrSearchExpression(clauses.ToArray());
                else
                    search_term = new AndSearchExpression(clauses.ToArray());
            }

            return search_term;
        }

        /// <summary>
        /// Returns null when the text is not exactly one condition. Backslash-escaped braces in the
        /// field and value are unescaped, so "a\{b" becomes "a{b".
        /// </summary>
        public static SearchStatement? ParseSearchStatement(string search_string)
        {
            var match = SEARCH_STATEMENT_REGEX.Match(search_string);
            if (match.Success)
            {
                string search_field = match.Groups["field"].Value;
                search_field = search_field.Replace("\\{", "{").Replace("\\}", "}");
                var op = ParseSearchOperator(match.Groups["operator"].Value);
                string search_value = match.Groups["value"].Value;
                search_value = search_value.Replace("\\{", "{").Replace("\\}", "}");
                return new SearchStatement(search_field, op, search_value);
            }

            return null;
        }

        /// <summary>
        /// Matching is case-sensitive, and "eq", an empty operator or any unknown word all give
        /// Equals.
        /// </summary>
        public static SearchOperatorTypes ParseSearchOperator(string search_type)
        {
            return search_type switch
            {
                "neq" => SearchOperatorTypes.NotEquals,
                "lt" => SearchOperatorTypes.LessThan,
                "leq" => SearchOperatorTypes.LessThanOrEquals,
                "gt" => SearchOperatorTypes.GreaterThan,
                "geq" => SearchOperatorTypes.GreaterThanOrEquals,
                "contains" => SearchOperatorTypes.Contains,
                "startswith" => SearchOperatorTypes.StartsWith,
                "endswith" => SearchOperatorTypes.EndsWith,
                _ => SearchOperatorTypes.Equals
            };
        }
    }
}
