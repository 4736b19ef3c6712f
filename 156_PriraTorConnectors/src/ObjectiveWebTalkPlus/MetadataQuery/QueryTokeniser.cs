/*
 * Splits query text into tokens on demand, one at a time, for the parser's peek-then-read style.
 * Peek and Read fill a one-token queue by skipping whitespace and dispatching on the next
 * character: "(" and ")" become group tokens, a double quote starts a quoted string, a letter
 * starts an unquoted word, and any other character becomes an Undefined token for the parser to
 * reject. Malformed input inside a token, such as an unterminated quote or a quote inside a word,
 * throws a plain Exception instead of a parser exception.
 */
using System.IO;
using PriraTor.Connectors.ObjectiveWebTalkPlus.MetadataQuery.Models;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.MetadataQuery;

internal class QueryTokeniser
{
    private BufferedTextReader _reader;
    /// <summary>
    /// Holds at most one token. EnsureBuffer adds exactly one before returning and runs only when
    /// the queue is empty, so repeated Peek calls return the same token until Read removes it.
    /// </summary>
    private Queue<TokenMatch> _tokenBuffer;

    public QueryTokeniser(TextReader text_reader)
    {
        _reader = new BufferedTextReader(text_reader);
        _tokenBuffer = new Queue<TokenMatch>(1);
    }

    /// <summary>
    /// Returns false only when nothing but whitespace is left. Each read helper re-reads the
    /// character that was peeked here, so that character is consumed exactly once.
    /// </summary>
    private bool EnsureBuffer()
    {
        while (_reader.Peek(out char next_char))
        {
            switch (next_char)
            {
                case ' ':
                case '\t':
                case '\n':
                case '\r':
                    // Skip whitespace
                    _reader.Read(out char whitespace);
                    break;
                case '(':
                    _tokenBuffer.Enqueue(ReadStartGroup());
                    return true;
                case ')':
                    _tokenBuffer.Enqueue(ReadEndGroup());
                    return true;
                case '\"':
                    _tokenBuffer.Enqueue(ReadQuotedString());
                    return true;
                default:
                    // Char.IsLetter decides where a word may start, so digits and symbols such as
                    // "=" or "1" cannot begin an unquoted token and become Undefined, though they
                    // are allowed inside a word.
                    if (Char.IsLetter(next_char))
                    {
                        _tokenBuffer.Enqueue(ReadUnquotedString());
                    }
                    else
                    {
                        // Other types of token not expected, so mark it as undefined for the parser to assign a token match exception
                        _tokenBuffer.Enqueue(ReadUndefined());
                    }

                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns null at end of input; otherwise the token stays queued for the next call.
    /// </summary>
    public TokenMatch? Peek()
    {
        if (_tokenBuffer.Count == 0 && !EnsureBuffer())
        {
            return null;
        }

        return _tokenBuffer.Peek();
    }

    /// <summary>
    /// Removes and returns the queued token, or returns null at end of input.
    /// </summary>
    public TokenMatch? Read()
    {
        if (_tokenBuffer.Count == 0 && !EnsureBuffer())
        {
            return null;
        }

        return _tokenBuffer.Dequeue();
    }

    /// <summary>
    /// EnsureBuffer has already peeked "(", so these checks guard this helper's own precondition;
    /// CharPosition is read after consuming, which makes it the parenthesis's index.
    /// </summary>
    private TokenMatch ReadStartGroup()
    {
        if (!_reader.Read(out char open_parenthesis))
        {
            throw new Exception("Expecting character '(' but got end of stream");
        }

        if (open_parenthesis != '(')
        {
            throw new Exception($"Expecting character '(' for group start but found '{open_parenthesis}'");
        }

        return new TokenMatch
        {
            Type = TokenType.StartGroup,
            CharPosition = _reader.CharPosition,
            Text = open_parenthesis.ToString(),
            RawText = open_parenthesis.ToString(),
        };
    }

    private TokenMatch ReadEndGroup()
    {
        if (!_reader.Read(out char close_parenthesis))
        {
            throw new Exception("Expecting character ')' but got end of stream");
        }

        if (close_parenthesis != ')')
        {
            throw new Exception($"Expecting character ')' for group start but found '{close_parenthesis}'");
        }

        return new TokenMatch
        {
            Type = TokenType.EndGroup,
            CharPosition = _reader.CharPosition,
            Text = close_parenthesis.ToString(),
            RawText = close_parenthesis.ToString(),
        };
    }

    /// <summary>
    /// Text starts null and characters are appended to it, so an empty quoted string "" returns a
    /// token whose Text stays null while RawText holds both quotes.
    /// </summary>
    private TokenMatch ReadQuotedString()
    {
        if (!_reader.Read(out char quote))
        {
            throw new Exception("Expecting quote character but got end of stream");
        }

        if (quote != '"')
        {
            throw new Exception($"Expecting quote character but found '{quote}'");
        }

        TokenMatch token_match = new TokenMatch
        {
            Type = TokenType.QuotedText,
            CharPosition = _reader.CharPosition,
            RawText = quote.ToString()
        };

        // Inside the quotes, two quotes in a row stand for one literal quote: for "say ""hi"""
        // Text is say "hi" while RawText keeps every character. Whitespace and parentheses inside
        // the quotes are kept as text.
        while (_reader.Read(out char next_char))
        {
            token_match.RawText += next_char;

            if (next_char == '\"')
            {
                // Check for double quote
                if (_reader.Peek(out char double_quote) && double_quote == '\"')
                {
                    _reader.Read(out next_char);
                    token_match.Text += next_char;
                    token_match.RawText += next_char;
                    // continue while loop
                }
                else
                {
                    // End of quoted string
                    return token_match;
                }
            }
            else
            {
                token_match.Text += next_char;
            }
        }

        // Reached when input ends before an unpaired closing quote.
        throw new Exception("Expecting closing quote but got end of string");
    }

    /// <summary>
    /// A word runs until whitespace, a parenthesis or end of input, and none of these is consumed,
    /// so Title( yields Title followed by a StartGroup token.
    /// </summary>
    private TokenMatch ReadUnquotedString()
    {
        if (!_reader.Read(out var first_char))
        {
            throw new Exception("Expecting string literal but got end of stream");
        }

        TokenMatch token_match = new TokenMatch
        {
            Type = TokenType.Text,
            CharPosition = _reader.CharPosition,
            Text = first_char.ToString(),
            RawText = first_char.ToString()
        };

        while (_reader.Peek(out char next_char))
        {
            switch (next_char)
            {
                // A quote touching a word, as in ab"c, is an error rather than a token boundary.
                case '\"':
                    // Do not consume the quote
                    throw new Exception("Unexpected quote in string literal");
                case ' ':
                case '\t':
                case '\n':
                case '\r':
                case '(':
                case ')':
                    // Do not consume whitespace or parenthesis
                    return token_match;
                default:
                    _reader.Read(out next_char);
                    token_match.Text += next_char;
                    token_match.RawText += next_char;
                    break;
            }
        }

        return token_match;
    }

    /// <summary>
    /// Consumes just one character, so a run like 123 yields three Undefined tokens; the parser
    /// stops at the first one.
    /// </summary>
    private TokenMatch ReadUndefined()
    {
        if (!_reader.Read(out char undefined))
        {
            throw new Exception("Expecting undefined character but got end of stream");
        }

        return new TokenMatch
        {
            Type = TokenType.Undefined,
            CharPosition = _reader.CharPosition,
            Text = undefined.ToString(),
            RawText = undefined.ToString()
        };
    }
}
