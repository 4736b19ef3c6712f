/*
 * Matches delimiters of three or more characters, looking past the first character, which the
 * parser has already read, through the shared ReadAheadTextReader.
 */
using System;
using System.Linq;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
    internal class MultiCharDelimiterMatcher : IDelimiterMatcher
    {
        private readonly int _firstDelimiterCode;
        private readonly int[] _remainingDelimiterCodes;
        private readonly ReadAheadTextReader _textReader;
        
        public MultiCharDelimiterMatcher(string delimiter, ReadAheadTextReader text_reader)
        {
            _firstDelimiterCode = delimiter[0];
            _remainingDelimiterCodes = delimiter.Skip(1).Select(c => (Int32) c).ToArray();
            _textReader = text_reader;
        }

        
        /// <summary>
        /// ReadAhead queues each matching character. On a full match, CommitReadAheads discards the
        /// queue so parsing resumes after the delimiter; a mismatch leaves the queued characters
        /// for the parser's next Read. With "|~|" and input "|~b", the first '|' becomes field text
        /// and '~' is read again next.
        /// </summary>
        public bool IsMatch(int letter_code)
        {
            if (letter_code == _firstDelimiterCode)
            {
                for (int i = 0; i < _remainingDelimiterCodes.Length; i++)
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

            return false;
        }
    }
}
