using System.Text;

namespace PriraTor.Connectors.Shared.Search.Parsing;

/// <summary>
/// The recursive search form parser.
/// </summary>
internal class SearchParser
{
    /// <summary>
    /// Set only by Parse, so the other members assume Parse has already started a run; one instance
    /// is not safe for parses running at the same time.
    /// </summary>
    private CharEnumerator _enumerator = null!;
    private bool _withinEnumeration;
    /// <summary>
    /// Starts at -1 so the first MoveNext lands on 0; error messages report _index + 1, a one-based
    /// position.
    /// </summary>
    private int _index;

    /// <summary>
    /// Parse the input search form by iterating through each character of the input until a final element tree is generated.
    /// </summary>
    public ISearchElement Parse(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            throw new SearchSyntaxException("Attempting to parse empty query");
        }

        _enumerator = value.GetEnumerator();
        _index = -1;

        // Loads the first character so every parse step can read Current straight away.
        MoveNext();

        return ParseGrouping(GroupingOperator.Unknown);
    }

    /// <summary>
    /// Parse a search condition from {Value comparison-operator Value}
    /// </summary>
    private SearchCondition ParseCondition()
    {
        // Expects Current to be '{'; ExtractWildcardToken steps past it and past the matching '}'.
        var field = ExtractWildcardToken();

        SkipAnyWhiteSpace();

        // The operator must come right after the field with no braces, e.g. "{Age} >= {18}" reads
        // ">=" and "{Name} contains {x}" reads "contains".
        var operator_type = ParseConditionOperator(ExtractToken(ConditionOperatorPredicate));

        SkipAnyWhiteSpace();

        var value = ExtractWildcardToken();

        return new SearchCondition { Field = field, Operator = operator_type, Value = value };
    }

    private void SkipAnyWhiteSpace()
    {
        while (_withinEnumeration && WhiteSpacePredicate(_enumerator.Current))
        {
            MoveNext();
        }
    }

    /// <summary>
    /// Recursive search form parsing method used to evaluate grouping and wrapping statements until a
    /// query model tree is built ready for evaluation.
    /// </summary>
    /// <param name="starting_grouping_operator">The current wrapping operation at this level of recursion</param>
    /// <param name="starting_elements">Previous element conditions passed into this recursion to maintain 
    /// the parsed left hand conditions in a search tree when groupings are starting with an and/or operation leaving the 
    /// left side of the condition blank ex '() and a {Field contains something}' result = '{Field contains something} and a {Field contains something}'</param>
    private ISearchElement ParseGrouping(GroupingOperator starting_grouping_operator, params ISearchElement[]? starting_elements)
    {
        var wrapSymbolsPresent = _enumerator.Current == '(';

        if (wrapSymbolsPresent)
        {
            // Consumes '(' so a nested call does not treat it as a new group again; a lone "(" at
            // the end throws here.
            EnsureMoveNext();
        }

        var elements = starting_elements?.ToList() ?? [];

        var grouping_operator = starting_grouping_operator;

        // True when a caller has already read an operator, so this level must get a right-hand
        // element before it can end.
        var awaitingConditionAfterOperatorExecute = starting_grouping_operator is not GroupingOperator.Unknown;

        while (true)
        {
            SkipAnyWhiteSpace();

            if (!_withinEnumeration)
            {
                if (wrapSymbolsPresent)
                {
                    throw new SearchSyntaxException($"Found an opening '(' without a matching closing ')' at {_index + 1}");
                }

                break;
            }

            if (_enumerator.Current == ')')
            {
                if (wrapSymbolsPresent)
                {
                    MoveNext();
                    break;
                }

                if (starting_grouping_operator is not GroupingOperator.Unknown)
                {
                    break;
                }

                throw new SearchSyntaxException($"Found a closing ')' without a matching opening '(' at {_index + 1}");
            }

            //Group
            if (_enumerator.Current == '(')
            {
                elements.Add(ParseGrouping(GroupingOperator.Unknown));

                awaitingConditionAfterOperatorExecute = false;
            }
            // Condition
            else if (_enumerator.Current == '{')
            {
                elements.Add(ParseCondition());

                awaitingConditionAfterOperatorExecute = false;
            }
            else
            {
                // An operator needs a left-hand element and cannot directly follow another
                // operator.
                if (!elements.Any() || awaitingConditionAfterOperatorExecute)
                {
                    throw new SearchSyntaxException($"Unexpected element found at {_index + 1}");
                }

                var operator_on_condition = ParseGroupingOperator();

                // The first operator at this level fixes how the level is combined.
                if (grouping_operator is GroupingOperator.Unknown)
                {
                    grouping_operator = operator_on_condition;
                }

                // if we found a alternate operator.
                // take the left hand side of the condition before swapping operator and put it into a new grouping
                if (operator_on_condition != grouping_operator)
                {
                    // A different operator takes the last element as its left side, so "{a} and
                    // {b} or {c}" becomes And({a}, Or({b}, {c})); the nested call also consumes
                    // the rest of this level, leaving its closing ')' for this level.
                    elements[^1] = ParseGrouping(operator_on_condition, elements[^1]);
                }
                else
                {
                    awaitingConditionAfterOperatorExecute = true;
                }
            }
        }

        if (!elements.Any())
        {
            throw new SearchSyntaxException($"Empty group {(wrapSymbolsPresent ? "\"()\"" : string.Empty)} is invalid at {_index + 1}");
        }

        if (awaitingConditionAfterOperatorExecute)
        {
            throw new SearchSyntaxException($"Missing condition on right hand side of {(grouping_operator is GroupingOperator.And ? "AND" : "OR")} found at {_index + 1}");
        }

        // A single element is returned without a wrapper, so "({a})" yields just the condition;
        // with several elements grouping_operator is always And or Or.
        return elements.Count == 1
                ? elements.First()
                : grouping_operator is GroupingOperator.And
                    ? new AndSearchGrouping(elements.ToArray())
                    : new OrSearchGrouping(elements.ToArray());
    }

    /// <summary>
    /// Extract a sequential token based on a predicate until the predicate fails
    /// </summary>
    private string ExtractToken(Predicate<char> predicate)
    {
        var token_builder = new StringBuilder();

        if (!_withinEnumeration)
        {
            throw new SearchSyntaxException($"Unexpected end of query at {_index + 1}");
        }

        // Stops at the first character that fails the predicate without consuming it; reaching the
        // end while still matching throws.
        while (predicate(_enumerator.Current))
        {
            token_builder.Append(_enumerator.Current);

            EnsureMoveNext();
        }

        return token_builder.ToString();
    }

    private void EnsureMoveNext()
    {
        if (!MoveNext())
        {
            throw new SearchSyntaxException("Syntax error - parser ran off the end of the search statement");
        }
    }

    private bool MoveNext()
    {
        _index++;
        // Keeps _withinEnumeration in step with the enumerator so loops can test it rather than
        // calling MoveNext again.
        return _withinEnumeration = _enumerator.MoveNext();
    }

    private string ExtractWildcardToken()
    {
        EnsureMoveNext();

        var token = ExtractToken(WildCardTokenPredicate);

        // MoveNext rather than EnsureMoveNext, because the query may end right after the closing
        // '}'.
        MoveNext(); //Skip the closing '}' that is not consumed by the ExtractToken above so when we return it's the next valid token to start on

        return token;
    }

    /// <summary>
    /// Return the set grouping operator type based on a sequential string set
    /// </summary>
    private GroupingOperator ParseGroupingOperator()
    {
        var value = ExtractToken(GroupingOperatorPredicate);

        // Grouping operators ignore case, but condition operators are matched exactly, so "EQ" is
        // rejected.
        return value.ToLowerInvariant() switch
        {
            "and" or "&" or "&&" => GroupingOperator.And,
            "or" or "|" or "||" => GroupingOperator.Or,
            _ => throw new SearchSyntaxException($"Syntax error - invalid grouping operator {value} as {_index + 1}"),
        };
    }

    /// <summary>
    /// Find any character up to the closing '}' of a wildcard token
    /// </summary>
    private bool WildCardTokenPredicate(char c) => c != '}';
    private bool WhiteSpacePredicate(char c) => char.IsWhiteSpace(c);

    /// <summary>
    /// Letters and symbols run together, so "&lt;=" reads as one token, but a space is needed
    /// between a word operator and '{'.
    /// </summary>
    private bool ConditionOperatorPredicate(char c) => char.IsLetter(c) || c == '<' || c == '>' || c == '=' || c == '!';

    private bool GroupingOperatorPredicate(char c) => char.IsLetter(c) || c == '&' || c == '|';

    /// <summary>
    /// Search to SearchOperatorType enum
    /// </summary>
    internal SearchConditionOperator ParseConditionOperator(string search_type)
    {
       // Case-sensitive: "Contains" is not supported.
       return search_type switch
        {
            "eq" or "==" or "=" => SearchConditionOperator.Equals,
            "neq" or "<>" or "!=" => SearchConditionOperator.NotEquals,
            "lt" or "<" => SearchConditionOperator.LessThan,
            "leq" or "<=" => SearchConditionOperator.LessThanOrEquals,
            "gt" or ">" => SearchConditionOperator.GreaterThan,
            "geq" or ">=" => SearchConditionOperator.GreaterThanOrEquals,
            "contains" => SearchConditionOperator.Contains,
            "startswith" => SearchConditionOperator.StartsWith,
            "endswith" => SearchConditionOperator.EndsWith,
            _ => throw new SearchSyntaxException($"'{search_type}' is not a supported search operator near {_index + 1}"),
        };
    }

    private enum GroupingOperator
    {
        Unknown,
        And,
        Or
    }
}
