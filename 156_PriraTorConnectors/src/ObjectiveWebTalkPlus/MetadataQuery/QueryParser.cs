/*
 * Parses query text into a tree of conditions and conjunctions by recursive descent over tokens
 * from QueryTokeniser. A condition is three string tokens (field, operator, value); items are
 * joined by "and" or "or", and parentheses form nested groups. "and" binds tighter than "or": the
 * reader collects runs of and-joined items and then ORs those runs, so Title is "A" and Owner is
 * "B" or Status is "C" becomes OR(AND(Title, Owner), Status). Lists with one item collapse to that
 * item, so no conjunction built here has fewer than two children.
 */
using System.IO;
using PriraTor.Connectors.ObjectiveWebTalkPlus.MetadataQuery.Exceptions;
using PriraTor.Connectors.ObjectiveWebTalkPlus.MetadataQuery.Models;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.MetadataQuery;

public static class QueryParser
{
    /// <summary>
    /// The whole query must be consumed: after the top-level conditions the tokeniser must be
    /// empty, so a stray ")" or trailing token raises InvalidToken. An empty or whitespace-only
    /// query throws TokenNotFound from the first condition read.
    /// </summary>
    public static IQueryExpression Parse(string query)
    {
        using (var text_reader = new StringReader(query))
        {
            var reader = new QueryTokeniser(text_reader);

            var conditions = ReadConditions(reader);
            var unexpected_token = reader.Peek();
            if (unexpected_token != null)
            {
                throw new InvalidToken(unexpected_token, "end of query");
            }

            return conditions;
        }
    }

    /// <summary>
    /// Consumes "(", a full nested condition list and ")". The group adds no node of its own, so
    /// "(x)" yields the same tree as x and parentheses only change how "and" and "or" bind.
    /// </summary>
    private static IQueryExpression ReadGroup(QueryTokeniser query_reader)
    {
        var start_token = query_reader.Read() ?? throw new TokenNotFound("open parenthesis for group");
        if (start_token.Type != TokenType.StartGroup)
        {
            throw new InvalidToken(start_token, "open parenthesis for group");
        }

        var expression = ReadConditions(query_reader);

        var end_token = query_reader.Read() ?? throw new TokenNotFound("close parenthesis for group");
        if (end_token.Type != TokenType.EndGroup)
        {
            throw new InvalidToken(end_token, "close parenthesis for group");
        }

        return expression;
    }

    /// <summary>
    /// Reads items separated by logical operators until the next token cannot start an item, such
    /// as end of input, ")" or an undefined token, and leaves that token unread for the caller.
    /// </summary>
    private static IQueryExpression ReadConditions(QueryTokeniser query_reader)
    {
        // The outer list holds the OR alternatives and each inner list is one AND chain;
        // and_conditions always points at the last inner list, which is where new items go.
        List<List<IQueryExpression>> conditions_and_or_list = new List<List<IQueryExpression>>();
        List<IQueryExpression> and_conditions = new List<IQueryExpression>();
        conditions_and_or_list.Add(and_conditions);

        TokenMatch? next_token = null;
        do
        {
            var condition_or_group = ReadConditionOrGroup(query_reader);
            and_conditions.Add(condition_or_group);

            // Check the next token to see if we have additional "and" or "or" clauses before the group closes
            next_token = query_reader.Peek();
            if (next_token != null && next_token.IsQuotedOrUnquotedString)
            {
                // Either "and" or "or" comes next
                var logical_operator = ReadLogicalOperator(query_reader);
                // Only "or" needs action, starting a fresh AND chain; "and" keeps appending to the
                // current one.
                switch (logical_operator)
                {
                    case LogicalOperator.Or:
                        // Create a new chain of "and" conditions
                        and_conditions = new List<IQueryExpression>();
                        conditions_and_or_list.Add(and_conditions);
                        break;
                }

                // Check the next token after logical operator is a condition or group
                next_token = query_reader.Peek() ?? throw new TokenNotFound("condition expression");
                if (!IsStartOfConditionOrGroup(next_token))
                {
                    throw new InvalidToken(next_token, "condition expression");
                }
            }
        } while (next_token != null && IsStartOfConditionOrGroup(next_token));

        // Example: A and B or C leaves the lists [[A, B], [C]], which become [AND(A, B), C] and
        // then OR(AND(A, B), C).
        var and_expressions = new List<IQueryExpression>();
        foreach (var and_condition in conditions_and_or_list)
        {
            if (and_condition.Count == 1)
            {
                and_expressions.Add(and_condition[0]);
            }
            else
            {
                and_expressions.Add(new ConjunctionExpression
                {
                    Conjunction = LogicalOperator.And,
                    Expressions = and_condition
                });
            }
        }

        // A query with no "or" returns its single AND chain, or its lone condition, directly.
        if (and_expressions.Count == 1)
        {
            return and_expressions[0];
        }
        else
        {
            // Produce an "or" list of the condition lists
            return new ConjunctionExpression
            {
                Conjunction = LogicalOperator.Or,
                Expressions = and_expressions
            };
        }
    }

    /// <summary>
    /// Text, quoted text and "(" can begin an item; the loop condition and the check after an
    /// operator both rely on this matching the cases in ReadConditionOrGroup.
    /// </summary>
    private static bool IsStartOfConditionOrGroup(TokenMatch token)
    {
        switch (token.Type)
        {
            case TokenType.StartGroup:
            case TokenType.QuotedText:
            case TokenType.Text:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Decides by peeking so that the chosen reader consumes the first token itself.
    /// </summary>
    private static IQueryExpression ReadConditionOrGroup(QueryTokeniser query_reader)
    {
        var next_token = query_reader.Peek() ?? throw new TokenNotFound("condition expression");
        switch (next_token.Type)
        {
            case TokenType.StartGroup:
                return ReadGroup(query_reader);
            case TokenType.QuotedText:
            case TokenType.Text:
                return ReadCondition(query_reader);
            default:
                throw new InvalidToken(next_token, "condition expression");
        }
    }

    /// <summary>
    /// Takes exactly the next three tokens as field, operator and value. Quoted and unquoted forms
    /// are interchangeable, and only Text, without quotes or doubled-quote escapes, is stored.
    /// </summary>
    private static ConditionExpression ReadCondition(QueryTokeniser query_reader)
    {
        var next_token = query_reader.Read() ?? throw new TokenNotFound("search field");
        if (!next_token.IsQuotedOrUnquotedString)
        {
            throw new InvalidToken(next_token, "search field");
        }

        var field_token = next_token;

        next_token = query_reader.Read() ?? throw new TokenNotFound("search operator");
        if (!next_token.IsQuotedOrUnquotedString)
        {
            throw new InvalidToken(next_token, "search operator");
        }

        var operator_token = next_token;

        next_token = query_reader.Read() ?? throw new TokenNotFound("search value");
        if (!next_token.IsQuotedOrUnquotedString)
        {
            throw new InvalidToken(next_token, "search value");
        }

        var value_token = next_token;

        return new ConditionExpression
        {
            Field = field_token.Text,
            Operator = operator_token.Text,
            Value = value_token.Text
        };
    }

    /// <summary>
    /// The token is first accepted by type and then must spell "and" or "or" ignoring case; any
    /// other word, such as a fourth word after a condition, throws ArgumentException rather than
    /// InvalidToken.
    /// </summary>
    private static LogicalOperator ReadLogicalOperator(QueryTokeniser query_reader)
    {
        var next_token = query_reader.Read() ?? throw new TokenNotFound("logical operator");
        if (!next_token.IsQuotedOrUnquotedString)
        {
            throw new InvalidToken(next_token, "logical operator");
        }

        return LogicalOperatorConverter.ConvertFromString(next_token.Text);
    }
}
