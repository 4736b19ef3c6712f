using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.IxmeVex.Common.Search;

public static class SearchParsing
{
    // We are trying to follow regex naming convections, and enforcing grammatically correct singular/plural names (e.g. Statements vs Expressions)
    //      Therefore we match what a "Statement" means as such:
    //          {Field} {Operator} {Value}
    //      And we match a multiple statements as an "Expression":
    //          {Statement} [{and/or} {Statement}]...
    //
    // To support multiple statements, matched statements are surrounded by brackets, except for the top level (applied in ParseSearchExpression)
    //
    // Also I have intentionally ignored using proper regular expression grouping in regards to expression combines, as this adds a whole heap of
    //      complexity that isn't necessarily needed at this stage *(The matching of the operations is super easy if we actually use regular expression grouping)
    //      The the reason we ignore the operations is because match is (normally!) executed left to right so we don't need to worry about explicitly handling
    //      "or"s and "and"s discreetly

    // Regular expressions used to match a single statement

    /// <summary>
    /// Matches a single simple search statement.
    /// 
    /// i.e. {Field} operator {Value}
    /// </summary>
    private static readonly string SIMPLE_SEARCH_STATEMENT =
        @"({(?<field>([^{}]|\{|\})*?)}\s+(?<operator>[a-zA-Z_]+?)\s+{(?<value>([^{}]|\{|\})*?)})";

    /// <summary>
    /// Matches from an opening bracket to its own matching closing bracket.
    /// 
    /// i.e. ({Searches through everything in here} {and everything in here})
    /// </summary>
    private static readonly string ANY_GROUPING = @"(\((?>[^()]+|\((?<depth>)|\)(?<-depth>))*(?(depth)(?!))\))";

    // Regular expressions for expressions made up of multiple combined statements (using and/or)

    /// <summary>
    /// Matches an expression that is made up of multiple groups, joined a combine (and/or), where the groups are surrounded by brackets.
    /// 
    /// i.e. ({Lower Level Search Statement} or {Lower Level Search Statement 2}) and ({Lower Level Search Statement 3})
    /// </summary>
    private static readonly string TOP_COMBINES_SPLITTER =
        $@"^\s*((?<group>{ANY_GROUPING})|(?<combine>\s*(and|or)\s*?)|(?<statement>{SIMPLE_SEARCH_STATEMENT}?))+\s*$";

    /// <summary>
    /// Matches an expression that is made up of multiple groups joined by an "and", where the groups are surrounded by brackets.
    /// 
    /// i.e. ({Lower Level Search Statement}) and ({Lower Level Search Statement 2})
    /// 
    /// NOTE: Due to limitations with regular expressions, this does not match expressions such as:
    /// {Search Statement} and ({Search Statement} or {Search Statement})
    /// 
    /// REASON BEEN: When matching a non-bracketed search statement, Regular Expressions match the shortest search statement possible.
    ///              Whilst this can be mitigated, it requires more complex code, and is not required for this connector so
    ///              I haven't implemented it
    /// </summary>
    private static readonly string TOP_ANDS_SEARCH_STATEMENT =
        $@"^\s*(\s*({ANY_GROUPING}|{SIMPLE_SEARCH_STATEMENT})(\s*and\s*)({ANY_GROUPING}|{SIMPLE_SEARCH_STATEMENT})\s*)+\s*$";

    /// <summary>
    /// Matches an expression that is made up of multiple groups joined by an "or", where the groups are surrounded by brackets.
    /// 
    /// i.e. ({Lower Level Search Statement} or {Lower Level Search Statement 2})
    /// 
    /// NOTE: Due to limitations with regular expressions, this does not match expressions such as:
    /// {Search Statement} or ({Search Statement} and {Search Statement})
    /// 
    /// REASON BEEN: When matching a non-bracketed search statement, Regular Expressions match the shortest search statement possible.
    ///              Whilst this can be mitigated, it requires more complex code, and is not required for this connector so
    ///              I haven't implemented it
    /// </summary>
    private static readonly string TOP_ORS_SEARCH_STATEMENT =
        $@"^\s*(\s*({ANY_GROUPING}|{SIMPLE_SEARCH_STATEMENT})(\s*or\s*)({ANY_GROUPING}|{SIMPLE_SEARCH_STATEMENT})\s*)+\s*$";

    private static readonly string SEARCH_STATEMENT =
        $@"^\s*{SIMPLE_SEARCH_STATEMENT}\s*$";

    /// <summary>
    /// Counts the run of leading "(" only when a non-bracket character follows, so a string made
    /// only of brackets matches nothing.
    /// </summary>
    private static readonly string BEGINNING_BRACKETS = @"^[(]+(?=[^(])";
    private static readonly string ENDING_BRACKETS = @"(?<=[^)])[)]+$";

    /// <summary>
    /// Compiled once per process; these patterns are used on every parse, including the recursive
    /// ones.
    /// </summary>
    private static readonly Regex TOP_COMBINES_SPLITTER_REGEX = new(TOP_COMBINES_SPLITTER);

    private static readonly Regex TOP_ANDS_SEARCH_STATEMENT_REGEX = new(TOP_ANDS_SEARCH_STATEMENT);

    private static readonly Regex TOP_ORS_SEARCH_STATEMENT_REGEX = new(TOP_ORS_SEARCH_STATEMENT);

    private static readonly Regex SEARCH_STATEMENT_REGEX = new(SEARCH_STATEMENT);

    private static readonly Regex ANY_GROUPING_REGEX = new(ANY_GROUPING);

    private static readonly Regex BEGINNING_BRACKETS_REGEX = new(BEGINNING_BRACKETS);

    private static readonly Regex ENDING_BRACKETS_REGEX = new(ENDING_BRACKETS);

    /// <summary>
    /// Returns null for null or empty input, and also when nothing in the text forms a statement or
    /// group.
    /// </summary>
    public static SearchExpression? ParseSearchExpression(string search_string)
    {
        if (string.IsNullOrEmpty(search_string)) return null;

        var search_items = new List<string>();
        var search_objs = new List<SearchObject>();
        SearchExpression? search_expr = null;

        // Handle brackets around the whole thing e.g. "(({action} is {blah}))" == "{action} is {blah}"

        var starting_brackets_count = BEGINNING_BRACKETS_REGEX
            .Match(search_string)
            .Value
            .Count(x => x == '(');

        var ending_brackets_count = ENDING_BRACKETS_REGEX
            .Match(search_string)
            .Value
            .Count(x => x == ')');

        // Only bracket pairs present at both ends that wrap the whole text are removed, e.g.
        // "(({a} eq {b})" loses one from each side and "({a} eq {b}) and ({c} eq {d})" none.
        var to_remove = Math.Min(starting_brackets_count, ending_brackets_count);
        for (int i = starting_brackets_count, depth = starting_brackets_count; i < search_string.Length - ending_brackets_count && to_remove > 0; i++)
        {
            if (search_string[i] == '(') depth++;
            else if (search_string[i] == ')') to_remove = Math.Min(to_remove, --depth);
        }

        if (to_remove > 0)
        {
            search_string = search_string.Substring(to_remove,
                search_string.Length - 2 * (to_remove));
        }

        if (TOP_ANDS_SEARCH_STATEMENT_REGEX.IsMatch(search_string) ||
            TOP_ORS_SEARCH_STATEMENT_REGEX.IsMatch(search_string))
        {
            // Handle the matching of statements that have the "and"s and "or"s between each other
            // (i.e. not bracketing everything together)

            // Matching examples:
            // "{action} is {blah} and ({aa} contains {bb})" == "({action} is {blah})", "and", "({aa} contains {bb})"
            // "({action} is {blah}) and ({aa} contains {bb})" == "({action} is {blah})", "and", "({aa} contains {bb})"
            // "{action} is {blah} and ({aa} contains {bb}) and {cc} eq {dd}" == "{action} is {blah}", "and", "({aa} contains {bb})", "and", "{cc} eq {dd}"

            var combines = TOP_COMBINES_SPLITTER_REGEX.Matches(search_string);
            // Only the and/or words are collected; their positions are used to cut the text into
            // the operands between them.
            var captures = new List<Capture>();
            foreach (Match match in combines)
            {
                var to_split_group = match.Groups["combine"];

                if (to_split_group.Success)
                {
                    // Typically we only expect 1 capture here (as we aren't actually using the nested group function
                    // in the regular expression groups), but we include a loop to deal with the scenario where there
                    // is a change to the regular expression match statement
                    foreach (Capture capture in to_split_group.Captures)
                    {
                        captures.Add(capture);
                    }
                }
            }

            Capture? last_capture = null;
            var last_capture_end = 0;
            // Each item runs from the end of the previous combine to the start of this one, e.g.
            // "{a} eq {b} and {c} eq {d}" gives "{a} eq {b} " before "and".
            foreach (var capture in captures)
            {
                if (last_capture != null)
                {
                    last_capture_end = last_capture.Index + last_capture.Length;
                }

                search_items.Add(search_string.Substring(last_capture_end, capture.Index - last_capture_end));
                last_capture = capture;
            }

            if (last_capture != null)
            {
                // Text after the last combine is the final operand.
                search_items.Add(search_string.Substring(last_capture.Index + last_capture.Length));
            }

            // Items matching neither pattern, such as stray text, are skipped without error.
            foreach (var search_item in search_items)
            {
                if (SEARCH_STATEMENT_REGEX.IsMatch(search_item))
                {
                    // Statement

                    var search_statement = ParseSearchStatement(search_item);
                    search_objs.Add(search_statement);
                }
                else if (ANY_GROUPING_REGEX.IsMatch(search_item))
                {
                    // Nested expression

                    var search_expression = ParseSearchExpression(search_item);
                    // A nested group that parses to nothing adds a null child here.
                    search_objs.Add(search_expression);
                }
            }
        }
        else if (SEARCH_STATEMENT_REGEX.IsMatch(search_string))
        {
            // Handles matching of single statements

            var search_statement = ParseSearchStatement(search_string);
            search_objs.Add(search_statement);
        }

        if (search_objs.Any())
        {
            // The kind is chosen by which whole-string pattern matches, with "and" tested first;
            // when both match, it becomes an And expression.
            if (TOP_ANDS_SEARCH_STATEMENT_REGEX.IsMatch(search_string))
            {
                search_expr = new AndSearchExpression(search_objs.ToArray());
            }
            else if (TOP_ORS_SEARCH_STATEMENT_REGEX.IsMatch(search_string))
            {
                search_expr = new OrSearchExpression(search_objs.ToArray());
            }
            else
            {
                // A single statement is wrapped in an And expression so callers always receive an
                // expression.
                search_expr = new AndSearchExpression(search_objs.ToArray());
            }
        }

        return search_expr;
    }

    public static SearchStatement? ParseSearchStatement(string search_string)
    {
        var match = SEARCH_STATEMENT_REGEX.Match(search_string);
        if (match.Success)
        {
            // Reverses the "\{" and "\}" escapes allowed inside field and value text.
            var field_name = match
                .Groups["field"].Value
                .Replace("\\{", "{")
                .Replace("\\}", "}");

            // An unknown operator word throws ArgumentException instead of returning null.
            var search_operator = ParseSearchOperator(match.Groups["operator"].Value);
            var value = match.Groups["value"].Value
                .Replace("\\{", "{")
                .Replace("\\}", "}");

            var search_statement = new SearchStatement(
                field_name,
                search_operator,
                value
            );

            return search_statement;
        }

        return null;
    }

    /// <summary>
    /// Operator words are case-sensitive; "EQ" throws.
    /// </summary>
    public static SearchOperatorTypes ParseSearchOperator(string search_type) => search_type switch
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
        _ => throw new ArgumentException("'" + search_type + "' is not a supported search operator")
    };
}
