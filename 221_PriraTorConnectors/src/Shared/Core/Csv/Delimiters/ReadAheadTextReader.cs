using System.Collections.Generic;
using System.IO;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
    /// <summary>
    /// TextReader that can read characters tentatively and then either drop them or hand them back
    /// through Read and Peek.
    /// </summary>
    internal class ReadAheadTextReader : TextReader
    {
        private TextReader _textReader;
        private Queue<int> _readAheadBuffer;

        public ReadAheadTextReader(TextReader text_reader)
        {
            _textReader = text_reader;
            _readAheadBuffer = new Queue<int>();
        }

        public void CommitReadAheads()
        {
            _readAheadBuffer.Clear();
        }

        public int PeekAhead()
        {
            // Looks past queued characters to the next unread one in the source.
            return _textReader.Peek();
        }

        public int ReadAhead()
        {
            var letter_code = _textReader.Read();
            _readAheadBuffer.Enqueue(letter_code);
            return letter_code;
        }

        public override int Read()
        {
            if (_readAheadBuffer.Count > 0)
            {
                // Queued read-ahead characters are returned first, in their original order.
                return _readAheadBuffer.Dequeue();
            }
            return _textReader.Read();
        }
     
        public override int Peek()
        {
            if (_readAheadBuffer.Count > 0)
            {
                return _readAheadBuffer.Peek();
            }
            return _textReader.Peek();
        }

        public override void Close()
        {
            _readAheadBuffer.Clear();
            _textReader.Close();
        }
    }
}
