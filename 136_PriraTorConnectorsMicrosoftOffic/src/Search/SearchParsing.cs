/*
 * Turns query text such as {subject} contains {hi} and ({from} eq {x}) into a tree of search
 * objects. ParseSearchExpression first strips brackets that wrap the whole string. If the string
 * fits the top-level and or or pattern, it cuts it at each connective and parses each piece,
 * recursing into bracketed pieces. A lone statement goes to ParseSearchStatement, which reads the
 * field, operator and value and converts the operator via ParseSearchOperator. Connectives and
 * operators are case-sensitive, because no regex options are set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Search
{
    public static class SearchParsing
    {
        /// <summary>
        /// Field and value are each wrapped in braces and matched lazily, with whitespace on both
        /// sides of the operator. The operator may be empty; it then parses as Equals.
        /// </summary>
        private static readonly string SIMPLE_SEARCH_STATEMENT = "({(?<field>([^{}]|\\{|\\})*?)}\\s+(?<operator>(eq|neq|lt|leq|gt|geq|contains|not contains|startswith|not startswith|endswith|not endswith)?)\\s+{(?<value>([^{}]|\\{|\\})*?)})";
        /// <summary>
        /// A single match runs from a "(" to its own matching ")".
        /// </summary>
        private static readonly string ANY_GROUPING = "(\\((?>[^()]+|\\((?<depth>)|\\)(?<-depth>))*(?(depth)(?!))\\))";
        /// <summary>
        /// Anchored at both ends, so it yields a single match whose combine group holds every
        /// and/or capture in text order. Groups and statements are matched only to step over them.
        /// </summary>
        private static readonly string TOP_COMBINES_SPLITTER = $@"^\s*((?<group>{ANY_GROUPING})|(?<combine>\s*(and|or)\s*?)|(?<statement>{SIMPLE_SEARCH_STATEMENT}?))+\s*$";
        /// <summary>
        /// Matches one or more runs of operand, "and", operand, where an operand is a bracketed
        /// group or a simple statement. The or pattern below mirrors it.
        /// </summary>
        private static readonly string TOP_ANDS_SEARCH_STATEMENT = $@"^\s*(\s*({ANY_GROUPING}|{SIMPLE_SEARCH_STATEMENT})(\s*and\s*)({ANY_GROUPING}|{SIMPLE_SEARCH_STATEMENT})\s*)+\s*$";
        private static readonly string TOP_ORS_SEARCH_STATEMENT = $@"^\s*(\s*({ANY_GROUPING}|{SIMPLE_SEARCH_STATEMENT})(\s*or\s*)({ANY_GROUPING}|{SIMPLE_SEARCH_STATEMENT})\s*)+\s*$";
        private static readonly string SEARCH_STATEMENT = $@"^\s*{SIMPLE_SEARCH_STATEMENT}\s*$";
        /// <summary>
        /// A leading run of "(" that stops before the first other character; the ending pattern
        /// mirrors it for ")".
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
            // Null or empty input gives null rather than an empty expression.
            if (string.IsNullOrEmpty(search_string))
            {
                return null;
            }

            var search_strings = new List<string>();
            var search_objects = new List<SearchObject>();
            SearchExpression search_expression = null;

            // Fix the expression to be cleaner
            var front_brackets = BEGINNING_BRACKETS_REGEX.Match(search_string).Value.Count(x => x == '(');
            var end_brackets = ENDING_BRACKETS_REGEX.Match(search_string).Value.Count(x => x == ')');
            var trim_amount = Math.Min(front_brackets, end_brackets);
            // Walks the text between the two runs, with depth starting at the number of leading
            // brackets. Each ")" lowers depth and caps trim_amount at it, so only brackets
            // wrapping the whole string are removed. For example, in "(({a} eq {1}) and ({b} eq
            // {2}))" there are 2 leading and 2 ending brackets; the ")" after {1} drops depth to
            // 1, so just one pair is stripped.
            for (int i = front_brackets, depth = front_brackets; i < search_string.Length - end_brackets && trim_amount > 0; i++)
            {
                if (search_string[i] == '(') depth++;
                else if (search_string[i] == ')') trim_amount = Math.Min(trim_amount, --depth);
            }
            // Cuts trim_amount characters from each end, so "(({a} eq {1}))" becomes "{a} eq {1}".
            if (trim_amount > 0)
            {
                search_string = search_string.Substring(trim_amount, search_string.Length - 2 * trim_amount);
            }


            // Splitting runs only when the whole string fits an and or or pattern; otherwise it
            // may still be a single statement.
            if (TOP_ANDS_SEARCH_STATEMENT_REGEX.IsMatch(search_string) || TOP_ORS_SEARCH_STATEMENT_REGEX.IsMatch(search_string))
            {
                // The positions of the and/or captures are the cut points.
                var combine_splits = TOP_COMBINES_SPLITTER_REGEX.Matches(search_string);
                var splits = new List<Capture>();
                foreach (Match match in combine_splits)
                {
                    var val = match.Groups["combine"];
                    if (val.Success)
                    {
                        splits.AddRange(val.Captures.AsEnumerable<Capture>());
                    }
                }

                Capture prev_capture = null;
                int split_begin;
                // Each piece runs from the end of the previous connective, or from the start, up
                // to the next connective, so the connectives themselves are dropped. The text
                // after the last one is added after the loop.
                foreach (var capture in splits)
                {
                    if (prev_capture != null)
                    {
                        split_begin = prev_capture.Index + prev_capture.Length;
                    }
                    else
                    {
                        split_begin = 0;
                    }
                    search_strings.Add(search_string.Substring(split_begin, capture.Index - split_begin));
                    prev_capture = capture;
                }
                if (prev_capture != null)
                {
                    search_strings.Add(search_string.Substring(prev_capture.Index + prev_capture.Length));
                }

                foreach (var split in search_strings)
                {
                    // A piece that is neither a statement nor contains a bracketed group is
                    // skipped. A group piece is parsed recursively, and that call strips its own
                    // outer brackets first.
                    if (SEARCH_STATEMENT_REGEX.IsMatch(split))
                    {
                        var parsed_statement = ParseSearchStatement(split);
                        search_objects.Add(parsed_statement);
                    }
                    else if(ANY_GROUPING_REGEX.IsMatch(split))
                    {
                        SearchExpression grouping = ParseSearchExpression(split);
                        search_objects.Add(grouping);
                    }
                }
            }
            else if (SEARCH_STATEMENT_REGEX.IsMatch(search_string))
            {
                var parsed_statement = ParseSearchStatement(search_string);
                search_objects.Add(parsed_statement);
            }

            // No parsed objects gives null. The and test runs first; a lone statement falls to the
            // last branch and is wrapped in an AndSearchExpression.
            if (search_objects.Any())
            {
                if (TOP_ANDS_SEARCH_STATEMENT_REGEX.IsMatch(search_string))
                {
                    search_expression = new AndSearchExpression(search_objects.ToArray());
                }
                else if (TOP_ORS_SEARCH_STATEMENT_REGEX.IsMatch(search_string))
                {
                    search_expression = new OrSearchExpression(search_objects.ToArray());
                }
                else
                {
                    search_expression = new AndSearchExpression(search_objects.ToArray());
                }
            }

            return search_expression;
        }

        public static SearchStatement ParseSearchStatement(string search_string)
        {
            // Returns null unless the string is exactly one statement, ignoring surrounding
            // whitespace.
            var groups = SEARCH_STATEMENT_REGEX.Match(search_string);
            if (groups.Success)
            {
                // Turns the two-character sequences backslash-brace back into plain braces.
                var field = groups.Groups["field"].Value.Replace("\\{", "{").Replace("\\}", "}");
                var comparison = ParseSearchOperator(groups.Groups["operator"].Value);
                var value = groups.Groups["value"].Value.Replace("\\{", "{").Replace("\\}", "}");
                return new SearchStatement(field, comparison, value);
            }

            return null;
        }

        public static SearchOperatorTypes ParseSearchOperator (string search_type)
        {
            // Also accepts spelled-out aliases that the statement pattern never captures. Any
            // other text, including an empty operator, maps to Equals.
            switch (search_type)
            {
                case "eq":
                case "equals":
                    return SearchOperatorTypes.Equals;
                case "neq":
                case "not eq":
                case "not equals":
                    return SearchOperatorTypes.NotEquals;
                case "lt":
                case "less than":
                    return SearchOperatorTypes.LessThan;
                case "leq":
                case "less than equals":
                    return SearchOperatorTypes.LessThanOrEquals;
                case "gt":
                case "greater than":
                    return SearchOperatorTypes.GreaterThan;
                case "geq":
                case "greater than equals":
                    return SearchOperatorTypes.GreaterThanOrEquals;
                case "contains":
                    return SearchOperatorTypes.Contains;
                case "not contains":
                    return SearchOperatorTypes.NotContains;
                case "startswith":
                    return SearchOperatorTypes.StartsWith;
                case "not startswith":
                    return SearchOperatorTypes.NotStartsWith;
                case "endswith":
                    return SearchOperatorTypes.EndsWith;
                case "not endswith":
                    return SearchOperatorTypes.NotEndsWith;
                default:
                    return SearchOperatorTypes.Equals;
            }
        }
    }
}
