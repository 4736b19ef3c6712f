/*
 * Wraps a TextReader with a queue of characters read speculatively, letting a delimiter matcher
 * look several characters ahead and then keep or abandon them. ReadAhead and PeekAhead walk the
 * cursor _readAheadCount through the queue before pulling from the inner reader. CommitReadAheads
 * drops the walked characters as consumed. A plain Read resets the cursor and replays queued
 * characters first, so abandoned look-ahead is read again as normal text.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
    internal class ReadAheadTextReader : TextReader
    {
        private TextReader _textReader;
        private Queue<int> _readAheadBuffer;
        private int _readAheadCount;

        public ReadAheadTextReader(
            TextReader text_reader)
        {
            _textReader = text_reader;
            _readAheadBuffer = new Queue<int>();
        }

        public void CommitReadAheads()
        {
            for (; _readAheadCount > 0; _readAheadCount--)
                _readAheadBuffer.Dequeue();
        }

        public int PeekAhead()
        {
            // This peeks the next char after those already read ahead, replaying queued chars first.
            if (_readAheadCount < _readAheadBuffer.Count)
                return _readAheadBuffer.ElementAt(_readAheadCount);
            return _textReader.Peek();
        }

        public int ReadAhead()
        {
            if (_readAheadCount < _readAheadBuffer.Count)
                return _readAheadBuffer.ElementAt(_readAheadCount++);
            var letterCode = _textReader.Read();
            _readAheadBuffer.Enqueue(letterCode);
            _readAheadCount++;
            return letterCode;
        }

        public override int Read()
        {
            _readAheadCount = 0;
            // Example: after ReadAhead took x and y with no commit, Read returns x and then y
            // before touching the inner reader.
            return _readAheadBuffer.Count > 0 ? _readAheadBuffer.Dequeue() : _textReader.Read();
        }

        public override int Peek()
        {
            return _readAheadBuffer.Count > 0 ? _readAheadBuffer.Peek() : _textReader.Peek();
        }

        public override void Close()
        {
            _readAheadBuffer.Clear();
            _readAheadCount = 0;
            _textReader.Close();
        }
    }
}
