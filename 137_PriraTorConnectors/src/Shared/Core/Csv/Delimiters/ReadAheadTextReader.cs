using System.Collections.Generic;
using System.IO;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
    /// <summary>
    /// A TextReader that can read characters speculatively. Read and Peek serve the queued
    /// characters before touching the underlying reader.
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

        /// <summary>
        /// Drops the queued characters so they count as consumed, for example as part of a
        /// delimiter that fully matched.
        /// </summary>
        public void CommitReadAheads()
        {
            _readAheadBuffer.Clear();
        }

        public int PeekAhead()
        {
            // seeks ahead beyond the buffered queue
            // without affecting the reader's buffer
            return _textReader.Peek();
        }

        public int ReadAhead()
        {
            // adds a new char to the queue without
            // affecting the reader's buffer
            int letter_code = _textReader.Read();
            _readAheadBuffer.Enqueue(letter_code);
            return letter_code;
        }

        public override int Read()
        {
            // pull a character from the read-ahead buffer if
            // present, otherwise proxy to the text reader
            if (_readAheadBuffer.Count > 0)
            {
                return _readAheadBuffer.Dequeue();
            }
            return _textReader.Read();
        }

        public override int Peek()
        {
            // give a character from the read-ahead buffer if
            // present, otherwise proxy to the text reader
            if (_readAheadBuffer.Count > 0)
            {
                return _readAheadBuffer.Peek();
            }
            return _textReader.Peek();
        }

        public override void Close()
        {
            // clear the read-ahead buffer and proxy the call to the text reader
            _readAheadBuffer.Clear();
            _textReader.Close();
        }
    }
}
