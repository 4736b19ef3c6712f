/*
 * Recognises a delimiter of three or more characters by peeking past the current character through
 * a ReadAheadTextReader, which CsvParser wraps around its source for such delimiters.
 */
using System;
using System.Linq;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
    internal class MultiCharDelimiterMatcher : IDelimiterMatcher
    {
        private readonly Int32 _firstDelimiterCode;
        private readonly Int32[] _remainingDelimiterCodes;
        private readonly ReadAheadTextReader _textReader;

        public MultiCharDelimiterMatcher(String delimiter, ReadAheadTextReader text_reader)
        {
            _firstDelimiterCode = delimiter[0];
            _remainingDelimiterCodes = delimiter
                .Skip(1)
                .Select(c => (Int32)c)
                .ToArray();
            _textReader = text_reader;
        }

        /// <summary>
        /// Only a full match commits the looked-ahead characters. On a partial match, e.g.
        /// delimiter "|||" against "||x", the second '|' stays queued and the next Read returns it,
        /// so the first '|' becomes field text and nothing is lost.
        /// </summary>
        public bool IsMatch(Int32 letter_code)
        {
            if (letter_code == _firstDelimiterCode)
            {
                for (Int32 i = 0; i < _remainingDelimiterCodes.Length; i++)
                {
                    if (_textReader.PeekAhead() == _remainingDelimiterCodes[i])
                    {
                        _textReader.ReadAhead();
                    }
                    else
                    {
                        return false;
                    }
                }
                _textReader.CommitReadAheads();
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
