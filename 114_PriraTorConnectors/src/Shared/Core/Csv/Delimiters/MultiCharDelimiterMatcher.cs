/*
 * Recognises a delimiter of three or more characters by comparing the current character with the
 * first delimiter character and then peeking ahead for the rest through ReadAheadTextReader.
 */
using System.Linq;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

/// <summary>
/// Tests for a matching multi-character delimiter
/// </summary>
/// <remarks>
/// Includes existing first character (only two characters tested at first)
/// </remarks>
internal class MultiCharDelimiterMatcher : IDelimiterMatcher
{
    private readonly int _firstDelimiterCode;

    private readonly int[] _remainingDelimiterCodes;

    private readonly ReadAheadTextReader _textReader;

    public MultiCharDelimiterMatcher(string delimiter, ReadAheadTextReader text_reader)
    {
        _firstDelimiterCode = delimiter[0];
        _remainingDelimiterCodes = delimiter.Skip(1).Select(c => (int)c).ToArray();
        _textReader = text_reader;
    }

    public bool IsMatch(int letter_code)
    {
        if (letter_code == _firstDelimiterCode)
        {
            for (var i = 0; i < _remainingDelimiterCodes.Length; i++)
            {
                // PeekAhead looks past the characters already read ahead, e.g. for "|~|" it checks
                // '~' and then '|'.
                if (_textReader.PeekAhead() == _remainingDelimiterCodes[i])
                {
                    _textReader.ReadAhead();
                }
                else
                {
                    // On a mismatch the characters read ahead stay buffered, and the next Read
                    // returns them, so no text is lost.
                    return false;
                }
            }

            // Committing drops the matched characters so the parser continues after the delimiter.
            _textReader.CommitReadAheads();
            return true;
        }

        return false;
    }
}
