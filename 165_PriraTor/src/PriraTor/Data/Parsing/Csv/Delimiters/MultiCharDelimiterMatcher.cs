/*
 * Recognises delimiters of any length by comparing the current character with the delimiter's
 * first character and then peeking ahead through a read-ahead reader for the rest.
 */
using System.Linq;

namespace PriraTor.Data.Parsing.Csv.Delimiters
{
    public class MultiCharDelimiterMatcher : IDelimiterMatcher
    {
        private readonly int _firstDelimiterCode;
        private readonly int[] _remainingDelimiterCodes;
        private readonly ReadAheadTextReader _textReader;

        public MultiCharDelimiterMatcher(string delimiter, ReadAheadTextReader text_reader)
        {
            _firstDelimiterCode = delimiter[0];
            _remainingDelimiterCodes = delimiter.Skip(1).Select(c=>(int)c).ToArray();
            _textReader = text_reader;
        }

        public bool IsMatch(int letter_code)
        {
            if (letter_code == _firstDelimiterCode)
            {
                // Later characters are only peeked and read ahead, and CommitReadAheads runs only
                // after all of them match, so a partial match such as "||x" against "|||" never
                // commits.
                for (var i = 0; i < _remainingDelimiterCodes.Length; i++)
                {
                    if (_textReader.PeekAhead() == _remainingDelimiterCodes[i])
                    {
                        _textReader.ReadAhead();
                    }
                    else
                    {
                        return(false);
                    }
                }
                _textReader.CommitReadAheads();
                return (true);
            }
            return (false);
        }
    }
}
