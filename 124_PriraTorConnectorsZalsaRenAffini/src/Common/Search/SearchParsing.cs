/*
 * Turns query text into a tree of search objects. A statement reads {field} operator {value};
 * statements and bracketed groups can be chained with and or with or, and groups nest.
 * ParseSearchExpression strips brackets that wrap the whole text, checks for an and-chain or an
 * or-chain, cuts the text at each combining word and parses each piece as a statement or,
 * recursively, as a group. The patterns below are composed from each other, so changing one
 * changes every pattern built from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Common.Search;

public static class SearchParsing
{
    /// <summary>
    /// One statement: a braced field, an operator word of letters or underscores, and a braced
    /// value, each captured by name.
    /// </summary>
    private static readonly string SIMPLE_SEARCH_STATEMENT = @"({(?<field>([^{}]|\{|\})*?)}\s+(?<operator>[a-zA-Z_]+?)\s+{(?<value>([^{}]|\{|\})*?)})";
    /// <summary>
    /// Matches one balanced bracketed group with .NET balancing groups: each inner '(' pushes onto
    /// depth, each ')' pops, and the closing conditional fails if any opening bracket is left
    /// unclosed.
    /// </summary>
    private static readonly string ANY_GROUPING = @"(\((?>[^()]+|\((?<depth>)|\)(?<-depth>))*(?(depth)(?!))\))";
    /// <summary>
    /// Used only to find where the top-level and/or words sit; they are read from the combine
    /// group's captures.
    /// </summary>
    private static readonly string TOP_COMBINES_SPLITTER = $@"^\s*((?<group>{ANY_GROUPING})|(?<combine>\s*(and|or)\s*?)|(?<statement>{SIMPLE_SEARCH_STATEMENT}?))+\s*$";
    private static readonly string TOP_ANDS_SEARCH_STATEMENT = $@"^\s*(\s*({ANY_GROUPING}|{SIMPLE_SEARCH_STATEMENT})(\s*and\s*)({ANY_GROUPING}|{SIMPLE_SEARCH_STATEMENT})\s*)+\s*$";
    private static readonly string TOP_ORS_SEARCH_STATEMENT = $@"^\s*(\s*({ANY_GROUPING}|{SIMPLE_SEARCH_STATEMENT})(\s*or\s*)({ANY_GROUPING}|{SIMPLE_SEARCH_STATEMENT})\s*)+\s*$";
    private static readonly string SEARCH_STATEMENT = $@"^\s*{SIMPLE_SEARCH_STATEMENT}\s*$";
    /// <summary>
    /// The run of opening brackets at the start and, below, of closing brackets at the end; the
    /// lookarounds stop each run at the first other character.
    /// </summary>
    private static readonly string BEGINNING_BRACKETS = @"^[(]+(?=[^(])";
    private static readonly string ENDING_BRACKETS = @"(?<=[^)])[)]+$";
    private static readonly Regex TOP_COMBINES_SPLITTER_REGEX = new(TOP_COMBINES_SPLITTER);
    private static readonly Regex TOP_ANDS_SEARCH_STATEMENT_REGEX = new(TOP_ANDS_SEARCH_STATEMENT);
    private static readonly Regex TOP_ORS_SEARCH_STATEMENT_REGEX = new(TOP_ORS_SEARCH_STATEMENT);
    private static readonly Regex SEARCH_STATEMENT_REGEX = new(SEARCH_STATEMENT);
    private static readonly Regex ANY_GROUPING_REGEX = new(ANY_GROUPING);
    private static readonly Regex BEGINNING_BRACKETS_REGEX = new(BEGINNING_BRACKETS);
    private static readonly Regex ENDING_BRACKETS_REGEX = new(ENDING_BRACKETS);

    public static SearchExpression? ParseSearchExpression(string search_string)
    {
        // Null or empty text gives null, and so does text matching none of the patterns, since
        // nothing is collected for it.
        if (string.IsNullOrEmpty(search_string))
        {
            return null;
        }

        List<string> search_statements = [];
        List<SearchObject> evaluatables = [];
        SearchExpression? expression = null;

        // For "((a) and (b))" this gives 2 leading and 2 trailing brackets; of the lower count,
        // only the brackets that enclose the whole text are stripped from each end.
        int beginning_brackets = BEGINNING_BRACKETS_REGEX.Match(search_string).Value.Count(x => x == '(');
        int ending_brackets = ENDING_BRACKETS_REGEX.Match(search_string).Value.Count(x => x == ')');
        int min_brackets = CountEnclosingBrackets(search_string, Math.Min(beginning_brackets, ending_brackets));
        if (min_brackets > 0)
        {
            search_string = search_string.Substring(min_brackets, search_string.Length - (2 * min_brackets));
        }

        if (TOP_ANDS_SEARCH_STATEMENT_REGEX.IsMatch(search_string) ||
            TOP_ORS_SEARCH_STATEMENT_REGEX.IsMatch(search_string))
        {
            var match = TOP_COMBINES_SPLITTER_REGEX.Matches(search_string);
            var combines = new List<Capture>();
            foreach (Match m in match)
            {
                Group greeting = m.Groups["combine"];
                if (greeting.Success)
                {
                    foreach (Capture capture in greeting.Captures)
                    {
                        combines.Add(capture);
                    }
                }
            }

            // Each segment runs from the end of the previous combining word to the start of the
            // next, and the text after the last one is the final segment; '{a} eq {1} and {b} eq
            // {2}' thus yields one segment per statement, possibly with spaces around it, which
            // the patterns below allow.
            Capture? last_bracket = null;
            int start_pos = 0;
            foreach (Capture capture in combines)
            {
                if (last_bracket != null)
                {
                    start_pos = last_bracket.Index + last_bracket.Length;
                }

                search_statements.Add(search_string.Substring(start_pos, capture.Index - start_pos));
                last_bracket = capture;
            }

            if (last_bracket != null)
            {
                search_statements.Add(search_string.Substring(last_bracket.Index + last_bracket.Length));
            }

            foreach (string search in search_statements)
            {
                // A segment matching neither a single statement nor a bracketed group is dropped
                // without error.
                if (SEARCH_STATEMENT_REGEX.IsMatch(search))
                {
                    var statement = ParseSearchStatement(search);
                    evaluatables.Add(statement);
                }
                else if (ANY_GROUPING_REGEX.IsMatch(search))
                {
                    // A bracketed segment is parsed recursively, which strips its brackets and
                    // yields a nested expression.
                    var statement = ParseSearchExpression(search);
                    evaluatables.Add(statement);
                }
            }
        }
        else if (SEARCH_STATEMENT_REGEX.IsMatch(search_string))
        {
            var statement = ParseSearchStatement(search_string);
            evaluatables.Add(statement);
        }

        // The and-pattern is tested first; a lone statement matches neither chain pattern yet
        // still comes back wrapped in an AndSearchExpression with one item.
        if (evaluatables.Any())
        {
            if (TOP_ANDS_SEARCH_STATEMENT_REGEX.IsMatch(search_string))
            {
                expression = new AndSearchExpression(evaluatables.ToArray());
            }
            else if (TOP_ORS_SEARCH_STATEMENT_REGEX.IsMatch(search_string))
            {
                expression = new OrSearchExpression(evaluatables.ToArray());
            }
            else
            {
                expression = new AndSearchExpression(evaluatables.ToArray());
            }
        }

        return expression;
    }

    /// <summary>
    /// Scans each depth i below max between the i-th character from each end; if the bracket depth
    /// falls to zero before that range ends, the bracket at i closes early and i is returned. For
    /// '(a) and (b)' max is 1, but the '(' at index 0 closes at index 2, so 0 is returned and
    /// nothing is stripped.
    /// </summary>
    private static int CountEnclosingBrackets(string text, int max)
    {
        for (int i = 0; i < max; i++)
        {
            int depth = 0;
            for (int j = i; j <= text.Length - 1 - i; j++)
            {
                if (text[j] == '(')
                {
                    depth++;
                }
                else if (text[j] == ')')
                {
                    depth--;
                }

                if (depth == 0 && j < text.Length - 1 - i)
                {
                    return i;
                }
            }
        }

        return max;
    }

    public static SearchStatement? ParseSearchStatement(string search_string)
    {
        var match = SEARCH_STATEMENT_REGEX.Match(search_string);
        if (match.Success)
        {
            // Backslash-escaped braces in the field and the value become plain braces.
            string field = match.Groups["field"].Value.Replace("\\{", "{").Replace("\\}", "}");
            SearchOperatorTypes comparison = ParseSearchOperator(match.Groups["operator"].Value);
            string value = match.Groups["value"].Value.Replace("\\{", "{").Replace("\\}", "}");

            return new SearchStatement(field, comparison, value);
        }

        return null;
    }

    /// <summary>
    /// Operator words match case-sensitively; anything else, such as 'EQ', throws
    /// ArgumentException, which also escapes ParseSearchExpression.
    /// </summary>
    public static SearchOperatorTypes ParseSearchOperator(string search_type)
    {
        return search_type switch
        {
            "eq" => SearchOperatorTypes.Equals,
            "neq" => SearchOperatorTypes.NotEquals,
            "lt" => SearchOperatorTypes.LessThan,
            "leq" => SearchOperatorTypes.LessThanOrEquals,
            "gt" => SearchOperatorTypes.GreatherThan,
            "geq" => SearchOperatorTypes.GreatherThanOrEquals,
            "contains" => SearchOperatorTypes.Contains,
            "startswith" => SearchOperatorTypes.StartsWith,
            "endswith" => SearchOperatorTypes.EndsWith,
            _ => throw new ArgumentException($"'{search_type}' is not a supported search operator"),
        };
    }
}
