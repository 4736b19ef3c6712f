using System.Collections.Generic;
using System.IO;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
    /// <summary>
    /// Reader with tentative consumption. ReadAhead pulls from the source into a queue, Read and
    /// Peek serve that queue first, and CommitReadAheads discards it.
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

        /// <summary>
        /// Peeks the source past any queued characters, which lets the matcher look beyond what it
        /// has already consumed.
        /// </summary>
        public int PeekAhead()
        {
            return _textReader.Peek();
        }

        public int ReadAhead()
        {
            int letter_code = _textReader.Read();
            _readAheadBuffer.Enqueue(letter_code);
            return letter_code;
        }

        public override int Read()
        {
            if (_readAheadBuffer.Count > 0)
                return _readAheadBuffer.Dequeue();

            return _textReader.Read();
        }

        public override int Peek()
        {
            if (_readAheadBuffer.Count > 0)
                return _readAheadBuffer.Peek();

            return _textReader.Peek();
        }

        public override void Close()
        {
            _readAheadBuffer.Clear();
            _textReader.Close();
        }
    }
}
