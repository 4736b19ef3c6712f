/*
 * Turns the token stream from ExtendedDataTokeniser into an Assoc by recursive descent. ReadItem
 * dispatches on the current token to ReadAssoc, ReadList or a scalar converter. Every reader
 * leaves the enumerator on the last token it used, so the caller advances past that token before
 * it checks for a comma or a closing token. Only the first associative object is read, and tokens
 * after its closing > are never pulled.
 */
namespace AlraVia.ContentServer.ExtendedData;

using System;
using System.Collections.Generic;
using System.IO;

public class ExtendedDataParser
{
    /// <summary>
    /// The caller keeps ownership of text_reader, while the token enumerator is disposed when
    /// parsing returns or throws. Input with no A&lt;1,?, opener yields no tokens, so the first
    /// MoveNextOrThrow throws.
    /// </summary>
    public Assoc ReadAssoc(TextReader text_reader)
    {
        var tokeniser = new ExtendedDataTokeniser();
        using var enumerator = tokeniser.Tokenise(text_reader).GetEnumerator()!;
        enumerator.MoveNextOrThrow();
        return ReadAssoc(enumerator);
    }

    /// <summary>
    /// Traced on A&lt;1,?,'n'=5,'s'='x'&gt;: keys and values alternate around = tokens, giving n
    /// mapped to 5L and s mapped to x. A&lt;1,?,&gt; yields an empty Assoc. A comma just before
    /// &gt; is accepted because the loop test stops on EndObject.
    /// </summary>
    private static Assoc ReadAssoc(IEnumerator<Token> enumerator)
    {
        enumerator.AssertCurrentTokenIs(TokenTypes.StartAssocObject);
        enumerator.MoveNextOrThrow();

        var assoc = new Assoc();
        while (enumerator.Current.Type != TokenTypes.EndObject)
        {
            var key = ReadItem(enumerator);
            enumerator.MoveNextOrThrow()
                .AssertCurrentTokenIs(TokenTypes.Equals);
            enumerator.MoveNextOrThrow();

            var value = ReadItem(enumerator);
            // A repeated key keeps the value that was read last.
            assoc[key] = value;

            enumerator.MoveNextOrThrow()
                .AssertCurrentTokenIsAnyOf(TokenTypes.Comma, TokenTypes.EndObject);

            if (enumerator.Current.Type == TokenTypes.EndObject)
                break;
            enumerator.MoveNextOrThrow();
        }

        return assoc;
    }

    private static object ReadItem(IEnumerator<Token> enumerator)
    {
        // Container tokens recurse and scalar tokens convert their raw text; a Comma, Equals,
        // EndObject or EndList here means a value is missing, and it throws.
        object item = enumerator.Current.Type switch
        {
            TokenTypes.StartAssocObject => ReadAssoc(enumerator),
            TokenTypes.StartList => ReadList(enumerator),
            TokenTypes.QuestionMark => ReadQuestionMarkToken(enumerator.Current),
            TokenTypes.Number => ReadNumberToken(enumerator.Current),
            TokenTypes.String => ReadStringToken(enumerator.Current),
            TokenTypes.Date => ReadDateToken(enumerator.Current),
            TokenTypes.True => true,
            TokenTypes.False => false,
            TokenTypes.Unknown => ReadUnknownToken(enumerator.Current),
            _ => throw new Exception("Unexpected token"),
        };
        return item;
    }

    private static IReadOnlyList<object> ReadList(IEnumerator<Token> enumerator)
    {
        enumerator.AssertCurrentTokenIs(TokenTypes.StartList);
        enumerator.MoveNextOrThrow();

        var list = new List<object>();
        while (enumerator.Current.Type != TokenTypes.EndList)
        {
            var item = ReadItem(enumerator);
            list.Add(item);

            enumerator.MoveNextOrThrow()
                .AssertCurrentTokenIsAnyOf(TokenTypes.Comma, TokenTypes.EndList);

            if (enumerator.Current.Type == TokenTypes.EndList)
                break;
            enumerator.MoveNextOrThrow();
        }

        return list;
    }

    private static Unknown ReadUnknownToken(Token token)
    {
        return new Unknown
        {
            Value = token.Value,
        };
    }

    /// <summary>
    /// The literal ? text becomes a string value.
    /// </summary>
    private static string ReadQuestionMarkToken(Token token)
    {
        return token.Value;
    }

    private static string ReadStringToken(Token token)
    {
        var value = token.Value;
        // Each backslash escape is undone in one pass, then the surrounding quotes are dropped:
        // 'it\'s' becomes it's and 'C:\\' becomes C:\.
        value = System.Text.RegularExpressions.Regex.Replace(value, @"\\([\\'])", "$1");
        return value.Substring(1, value.Length - 1 - 1);
    }

    /// <summary>
    /// A Number token can be a lone minus sign, which long.Parse rejects with FormatException;
    /// digits beyond the long range throw OverflowException.
    /// </summary>
    private static long ReadNumberToken(Token token)
    {
        var value = long.Parse(token.Value);
        return value;
    }

    /// <summary>
    /// Drops the D/ prefix and then expects year/month/day:hour:minute:second, with a four-digit
    /// year and one- or two-digit other fields. The quoted separators are literals, so culture
    /// settings do not change them.
    /// </summary>
    private static DateTime ReadDateToken(Token token)
    {
        var value = token.Value;
        return DateTime.ParseExact(value.Substring(2, value.Length - 2), "yyyy'/'M'/'d':'H':'m':'s", null);
    }
}
