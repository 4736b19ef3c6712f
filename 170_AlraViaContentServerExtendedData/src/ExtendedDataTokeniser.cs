/*
 * Splits the text into tokens lazily, one per yield, using a ReadAheadTextReader to look at up to
 * six characters before it consumes any. Text before the first A<1,?, opener is discarded. Each
 * step tests the peeked characters against the branches in order, and every branch consumes at
 * least one character, so the loop ends at end of input. Token values keep the raw source text,
 * including quotes and the D/ prefix, and the parser converts them.
 */
namespace AlraVia.ContentServer.ExtendedData;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

internal class ExtendedDataTokeniser
{
    /// <summary>
    /// The opener of an associative object is matched as one fixed six-character token, which is
    /// why the peek width is its length.
    /// </summary>
    private const string StartAssoc = @"A<1,?,";
    private const string True = @"true";
    private const string False = @"false";
    private const string StartDate = @"D/";

    public IEnumerable<Token> Tokenise(TextReader text_reader)
    {
        var reader = new ReadAheadTextReader(text_reader);

        // Skips one character at a time until the opener starts the peek; if it never appears, all
        // input is consumed and the next loop yields nothing.
        for (var test = reader.Peek(StartAssoc.Length); !test.IsEmpty; test = reader.Peek(StartAssoc.Length))
        {
            if (test.StartsWith(StartAssoc))
                break;

            reader.Read(1);
        }

        // The first matching branch wins: the opener, true, false and D/ are tested before the
        // catch-all, which would otherwise take their letters as Unknown text. Near the end of
        // input the peek may be shorter than six characters, and a keyword longer than what
        // remains does not match.
        for (Span<char> tuple = reader.Peek(StartAssoc.Length); !tuple.IsEmpty; tuple = reader.Peek(6))
        {
            if (tuple.StartsWith(StartAssoc))
            {
                var token = reader.Read(StartAssoc.Length);
                yield return new Token(TokenTypes.StartAssocObject, new(token.ToArray()));
            }
            else if (tuple[0] == '{')
            {
                var token = reader.Read(1);
                yield return new Token(TokenTypes.StartList, new(token.ToArray()));
            }
            else if (tuple[0] == '}')
            {
                var token = reader.Read(1);
                yield return new Token(TokenTypes.EndList, new(token.ToArray()));
            }
            else if (tuple[0] == '>')
            {
                var token = reader.Read(1);
                yield return new Token(TokenTypes.EndObject, new(token.ToArray()));
            }
            else if (tuple[0] == '=')
            {
                var token = reader.Read(1);
                yield return new Token(TokenTypes.Equals, new(token.ToArray()));
            }
            else if (tuple[0] == '?')
            {
                var token = reader.Read(1);
                yield return new Token(TokenTypes.QuestionMark, new(token.ToArray()));
            }
            else if (tuple.StartsWith(True))
            {
                var token = reader.Read(True.Length);
                yield return new Token(TokenTypes.True, new(token.ToArray()));
            }
            else if (tuple.StartsWith(False))
            {

                var token = reader.Read(False.Length);
                yield return new Token(TokenTypes.False, new(token.ToArray()));
            }
            else if (tuple.StartsWith(StartDate.ToArray()))
            {
                var token = new StringBuilder();
                token.Append(reader.Read(StartDate.Length).ToArray());

                while (reader.TryPeek(out var c))
                {
                    if (c is '/' or ':' || char.IsDigit(c))
                        token.Append(reader.Read(1).ToArray());
                    else
                        break;
                }

                yield return new Token(TokenTypes.Date, token.ToString());
            }
            else if (tuple[0] == ',')
            {
                var token = reader.Read(1);
                yield return new Token(TokenTypes.Comma, new(token.ToArray()));
            }
            else if (char.IsDigit(tuple[0]) || tuple[0] == '-')
            {
                var token = new StringBuilder();
                token.Append(reader.Read(1).ToArray());

                while (reader.TryPeek(out var c) && char.IsDigit(c))
                {
                    token.Append(reader.Read(1).ToArray());
                }

                yield return new Token(TokenTypes.Number, token.ToString());
            }
            else if (tuple[0] == '\'')
            {
                // The opening quote is kept in the token; ReadStringToken later removes both
                // quotes and undoes the escapes.
                var token = new StringBuilder();
                token.Append(reader.Read(1).ToArray());

                // Stops at a quote not escaped by a backslash; at end of input the string stays
                // unterminated. A backslash escapes the next character, including another
                // backslash.
                var escaped = false;
                while (reader.TryRead(out var c))
                {
                    token.Append(c);

                    if (c == '\'' && !escaped)
                        break;

                    escaped = c == '\\' && !escaped;
                }

                yield return new Token(TokenTypes.String, token.ToString());
            }
            else if (char.IsControl(tuple[0]))
            {
                reader.Read(1);
            }
            else
            {
                // Catch-all branch: it takes its first character unconditionally, which guarantees
                // progress, then gathers text up to the next quote, comma, >, ?, { or }.
                var token = new StringBuilder();
                token.Append(reader.Read(1).ToArray());

                while (reader.TryPeek(out var c))
                {
                    if (c is '\'' or ',' or '>' or '?' or '{' or '}')
                        break;

                    token.Append(reader.Read(1).ToArray());
                }

                yield return new Token(TokenTypes.Unknown, token.ToString());
            }
        }
    }
}
