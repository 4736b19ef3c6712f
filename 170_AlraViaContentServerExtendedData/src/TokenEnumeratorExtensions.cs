/*
 * Helpers that the parser chains after each step: each one checks the enumerator and returns it
 * unchanged, so a move and a type check read as one expression. A failure throws a plain Exception
 * whose message names the actual and expected token types.
 */
namespace AlraVia.ContentServer.ExtendedData;

using System;
using System.Collections.Generic;
using System.Linq;

internal static class TokenEnumeratorExtensions
{
    public static IEnumerator<Token> MoveNextOrThrow(this IEnumerator<Token> enumerator)
    {
        if (!enumerator.MoveNext())
            throw new Exception("Unexpected end of token enumerator");
        return enumerator;
    }

    /// <summary>
    /// Reads Current, so MoveNext must already have succeeded.
    /// </summary>
    public static IEnumerator<Token> AssertCurrentTokenIs(this IEnumerator<Token> enumerator, TokenTypes expected_type)
    {
        if (enumerator.Current.Type != expected_type)
            throw new Exception($"Encountered an unexpected token type. Type={enumerator.Current.Type} ExpectedType={expected_type}");

        return enumerator;
    }

    public static IEnumerator<Token> AssertCurrentTokenIsAnyOf(this IEnumerator<Token> enumerator, params TokenTypes[] allowed_types)
    {
        if (!allowed_types.Contains(enumerator.Current.Type))
            throw new Exception($"Encountered an unexpected token type. Type={enumerator.Current.Type} ExpectedTypes=[{string.Join(",", allowed_types)}]");

        return enumerator;
    }
}
