using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PriraTor.WebApps.Connectors.Search.Parsing
{
  /// <summary>
  /// Not reentrant: the enumerator, index and position flag are instance state shared by one Parse
  /// call.
  /// </summary>
  public class SearchParser
  {
    private CharEnumerator _enumerator;
    private bool _withinEnumeration;
    /// <summary>
    /// Zero-based position of the current character; error messages report _index + 1 as a
    /// one-based column.
    /// </summary>
    private int _index;

    public ISearchElement Parse(string value)
    {
      if (string.IsNullOrWhiteSpace(value))
      {
        throw new SearchSyntaxException("Attempting to parse empty query");
      }

      // Resetting to -1 makes the first MoveNext land on index 0.
      _enumerator = value.GetEnumerator();
      _index = -1;

      // Get this loop to a started state
      MoveNext();

      return ParseGrouping(GroupingOperator.Unknown);
    }

    /// <summary>
    /// Expects a condition shaped like "{field} op {value}"; the current character must be the
    /// opening '{' when called.
    /// </summary>
    private SearchCondition ParseCondition()
    {
      var field = ExtractWildcardToken();
      SkipAnyWhiteSpace();
      // The operator ends at the first character that is not a letter or one of < > = !, so
      // "{a}={b}" stops before the next '{'.
      var search_type = ParseConditionOperator(ExtractToken(ConditionOperatorPredicate));
      SkipAnyWhiteSpace();
      var value = ExtractWildcardToken();
      return new SearchCondition
      {
        Field = field,
        Operator = search_type,
        Value = value
      };
    }

    private void SkipAnyWhiteSpace()
    {
      while (_withinEnumeration && WhiteSpacePredicate(_enumerator.Current))
      {
        MoveNext();
      }
    }

    /// <summary>
    /// With a starting operator and element, this continues an expression whose operator changed,
    /// e.g. "a and b or c" becomes (a and (b or c)).
    /// </summary>
    private ISearchElement ParseGrouping(GroupingOperator starting_grouping_operator, params ISearchElement[] starting_elements)
    {
      var parenthesis = _enumerator.Current == '(';

      if (parenthesis)
      {
        EnsureMoveNext();
      }

      // Copies the starting elements so the nested group owns its own list.
      var elements = starting_elements?.ToList() ?? new List<ISearchElement>();

      var grouping_operator = starting_grouping_operator;
      // A continuation already has its left side but still needs a right side, so it starts
      // flagged as missing one.
      var missing_operator = starting_grouping_operator != GroupingOperator.Unknown;

      while (true)
      {
        SkipAnyWhiteSpace();

        if (!_withinEnumeration)
        {
          if (parenthesis)
          {
            throw new SearchSyntaxException($"Found an opening '(' without a matching closing ')' at {_index + 1}");
          }

          break;
        }

        if (_enumerator.Current == ')')
        {
          if (parenthesis)
          {
            MoveNext();
            // Consumes the ')' so the caller resumes after this group.
            break;
          }

          // A nested continuation leaves the ')' for the group that opened it.
          if (starting_grouping_operator != GroupingOperator.Unknown)
          {
            break;
          }

          throw new SearchSyntaxException($"Found a closing ')' without a matching opening '(' at {_index + 1}");
        }

        if (_enumerator.Current == '(')
        {
          elements.Add(ParseGrouping(GroupingOperator.Unknown));
          missing_operator = false;
        }
        else if (_enumerator.Current == '{')
        {
          elements.Add(ParseCondition());
          missing_operator = false;
        }
        else
        {
          // Syntax Error: Element found without grouping operator (and/or)
          if (!elements.Any() || missing_operator)
          {
            throw new SearchSyntaxException($"Unexpected element found at {_index + 1}");
          }

          var parsed_operator = ParseGroupingOperator();

          if (grouping_operator == GroupingOperator.Unknown)
          {
            grouping_operator = parsed_operator;
          }

          if (parsed_operator != grouping_operator)
          {
            // Nested grouping -- need to group the last element with the next element
            elements[elements.Count - 1] = ParseGrouping(parsed_operator, elements.Last());
          }
          else
          {
            // The element is a candidate for a nested grouping -- flag so if we don't find one
            // coming up we know we're missing an element on the right hand side
            missing_operator = true;
          }
        }
      }

      if (!elements.Any())
      {
        // Reached for input such as "()" or a query of only whitespace inside brackets.
        throw new SearchSyntaxException($"Empty group {(parenthesis ? "\"()\"" : string.Empty)} is invalid at {_index + 1}");
      }

      if (missing_operator)
      {
        throw new SearchSyntaxException($"Missing condition on right hand side of {(grouping_operator == GroupingOperator.And ? "AND" : "OR")} found at {_index + 1}");
      }

      // Optimisation for case of just (cond1) -- don't bother creating a grouping
      if (elements.Count == 1)
      {
        return elements.First();
      }

      return grouping_operator == GroupingOperator.And
        ? new AndSearchGrouping(elements.ToArray())
        : (ISearchElement)new OrSearchGrouping(elements.ToArray());
    }

    /// <summary>
    /// Throws if already past the end; returns an empty string when the first character fails the
    /// predicate.
    /// </summary>
    private string ExtractToken(Predicate<char> predicate)
    {
      var search_type = new StringBuilder();

      if (!_withinEnumeration)
      {
        throw new SearchSyntaxException($"Unexpected end of query at {_index + 1}");
      }

      while (predicate(_enumerator.Current))
      {
        search_type.Append(_enumerator.Current);
        // Running out of input mid-token throws, so every token must be followed by at least one
        // more character.
        EnsureMoveNext();
      }

      return search_type.ToString();
    }

    private void EnsureMoveNext()
    {
      if (!MoveNext())
      {
        // This is one of our own internal errors, so we don't need/want index information
        throw new SearchSyntaxException("Syntax error - parser ran off the end of the search statement");
      }
    }

    private bool MoveNext()
    {
      _index++;

      return _withinEnumeration = _enumerator.MoveNext();
    }

    /// <summary>
    /// Skips the opening '{', reads up to '}', then steps past the '}'; the token may contain
    /// spaces and is not trimmed.
    /// </summary>
    private string ExtractWildcardToken()
    {
      EnsureMoveNext();
      var field = ExtractToken(WildCardTokenPredicate);
      // Plain MoveNext, because a closing '}' may be the last character of the query.
      MoveNext();
      return field;
    }

    private GroupingOperator ParseGroupingOperator()
    {
      var grouping_argument = ExtractToken(GroupingOperatorPredicate);

      // Grouping words are case-insensitive, while condition operators are matched
      // case-sensitively.
      switch (grouping_argument.ToLowerInvariant())
      {
        case "and":
        case "&":
        case "&&":
          return GroupingOperator.And;
        case "or":
        case "|":
        case "||":
          return GroupingOperator.Or;
        default:
          throw new SearchSyntaxException($"Syntax error - invalid grouping operator {grouping_argument} as {_index + 1}");
      }
    }
    
    /// <summary>
    /// When extracting a general token, we end at the end of this enumerator
    /// or at the close of the current condition
    /// </summary>
    private bool WildCardTokenPredicate(char c)
    {
      return c != '}';
    }

    /// <summary>
    /// When extracting a token we can skip whitespace, token extraction will end
    /// when other characters are encountered
    /// </summary>
    private bool WhiteSpacePredicate(char c)
    {
      return char.IsWhiteSpace(c);
    }

    /// <summary>
    /// When extracting a condition operator, we expect characters and a few known symbols
    /// while anything ins't one of these predicates we'll stop
    /// the resulting string will be checked against the known conditions later
    /// </summary>
    private bool ConditionOperatorPredicate(char c)
    {
      return char.IsLetter(c) || c == '<' || c == '>' || c == '=' || c == '!';
    }

    /// <summary>
    /// When extracting a grouping operator, we expect letters or symbols in known groups
    /// while anything ins't one of these predicates we'll stop
    /// the resulting string will be checked against the known conditions later
    /// </summary>
    private bool GroupingOperatorPredicate(char c)
    {
      return char.IsLetter(c) || c == '&' || c == '|';
    }

    private enum GroupingOperator
    {
      Unknown,
      And,
      Or
    }

    /// <summary>
    /// Exact, case-sensitive match; for example "EQ" is rejected.
    /// </summary>
    internal SearchConditionOperator ParseConditionOperator(string search_type)
    {
      switch (search_type)
      {
        case "eq":
        case "==":
        case "=":
          return SearchConditionOperator.Equals;
        case "<>":
        case "!=":
        case "neq":
          return SearchConditionOperator.NotEquals;
        case "lt":
        case "<":
          return SearchConditionOperator.LessThan;
        case "<=":
        case "leq":
          return SearchConditionOperator.LessThanOrEquals;
        case "gt":
        case ">":
          return SearchConditionOperator.GreaterThan;
        case ">=":
        case "geq":
          return SearchConditionOperator.GreaterThanOrEquals;
        case "contains":
          return SearchConditionOperator.Contains;
        case "startswith":
          return SearchConditionOperator.StartsWith;
        case "endswith":
          return SearchConditionOperator.EndsWith;
        default:
          throw new SearchSyntaxException($"'{search_type}' is not a supported search operator near {_index + 1}");
      }
    }
  }
}
