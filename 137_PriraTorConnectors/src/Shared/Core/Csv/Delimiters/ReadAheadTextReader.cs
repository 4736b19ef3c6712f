using System.Collections.Generic;
using System.IO;
using System.Linq;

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
        private int _readAheadPosition;

        public ReadAheadTextReader(TextReader text_reader)
        {
            _textReader = text_reader;
            _readAheadBuffer = new Queue<int>();
        }

        /// <summary>
        /// Drops the characters read ahead in the current match so they count as consumed, for
        /// example as part of a delimiter that fully matched.
        /// </summary>
        public void CommitReadAheads()
        {
            for (; _readAheadPosition > 0; _readAheadPosition--)
                _readAheadBuffer.Dequeue();
        }

        public int PeekAhead()
        {
            // the character after those already read ahead in the current match,
            // taken from the queue while queued characters remain
            return _readAheadPosition < _readAheadBuffer.Count ? _readAheadBuffer.ElementAt(_readAheadPosition) : _textReader.Peek();
        }

        public int ReadAhead()
        {
            // takes the next queued char, or adds a new char to the
            // queue without affecting the reader's buffer
            if (_readAheadPosition < _readAheadBuffer.Count)
                return _readAheadBuffer.ElementAt(_readAheadPosition++);
            int letter_code = _textReader.Read();
            _readAheadBuffer.Enqueue(letter_code);
            _readAheadPosition++;
            return letter_code;
        }

        public override int Read()
        {
            _readAheadPosition = 0;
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
            _readAheadPosition = 0;
            _textReader.Close();
        }
    }
}
