using System.Collections.Generic;
using System.IO;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
    /// <summary>
    /// Reader with a replay queue. Chars taken by ReadAhead are returned again by Read/Peek unless
    /// CommitReadAheads drops them first.
    /// </summary>
    internal class ReadAheadTextReader : TextReader
    {
        private TextReader _textReader;
        private Queue<int> _readAheadBuffer;

        public ReadAheadTextReader(
            TextReader text_reader)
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
            // This peeks the underlying reader past any queued chars, so it sees the next unread
            // char, not the next one to replay.
            return _textReader.Peek();
        }

        public int ReadAhead()
        {
            var letterCode = _textReader.Read();
            _readAheadBuffer.Enqueue(letterCode);
            return letterCode;
        }

        public override int Read()
        {
            return _readAheadBuffer.Count > 0 ? _readAheadBuffer.Dequeue() : _textReader.Read();
        }

        public override int Peek()
        {
            return _readAheadBuffer.Count > 0 ? _readAheadBuffer.Peek() : _textReader.Peek();
        }

        public override void Close()
        {
            _readAheadBuffer.Clear();
            _textReader.Close();
        }
    }
}
