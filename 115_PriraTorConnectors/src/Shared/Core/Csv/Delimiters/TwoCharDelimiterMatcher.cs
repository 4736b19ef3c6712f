/*
 * Matches a two-character delimiter using the reader's single-character Peek, so no read-ahead
 * buffer is needed.
 */
using System;
using System.IO;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
    internal class TwoCharDelimiterMatcher : IDelimiterMatcher
    {
        private readonly Int32 _firstDelimiterCode;
        private readonly Int32 _secondDelimiterCode;
        private readonly TextReader _textReader;

        public TwoCharDelimiterMatcher(String delimiter, TextReader text_reader)
        {
            _firstDelimiterCode = delimiter[0];
            _secondDelimiterCode = delimiter[1];
            _textReader = text_reader;
        }

        /// <summary>
        /// The second character is consumed only on a match; with "::" the text "a:b" keeps its ':'
        /// as field text.
        /// </summary>
        public Boolean IsMatch(Int32 letter_code)
        {
            if (letter_code == _firstDelimiterCode && _textReader.Peek() == _secondDelimiterCode)
            {
                _textReader.Read();
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
