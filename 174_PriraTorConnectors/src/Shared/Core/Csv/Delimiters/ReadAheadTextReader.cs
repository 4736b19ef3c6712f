/*
 * Wraps a TextReader with a queue of characters that were looked at but not yet consumed.
 * ReadAhead moves a cursor through the queue, filling it from the inner reader as needed.
 * CommitReadAheads drops the characters up to the cursor. Read and Peek serve queued characters
 * before the inner reader, so uncommitted lookahead is replayed as normal input.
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
        /// <summary>
        /// This is the cursor: the count of queued characters the current match has examined. It
        /// never exceeds the queue length.
        /// </summary>
        private int _readAheadCount;


        public ReadAheadTextReader(TextReader text_reader)
        {
            _textReader = text_reader;
            _readAheadBuffer = new Queue<int>();
        }

        public void CommitReadAheads()
        {
            // Dequeues exactly the examined characters and leaves the cursor at zero.
            for (; _readAheadCount > 0; _readAheadCount--)
                _readAheadBuffer.Dequeue();
        }

        /// <summary>
        /// Peeks the next character after those already read ahead, taking queued characters first.
        /// </summary>
        public int PeekAhead()
        {
            if (_readAheadCount < _readAheadBuffer.Count)
                return _readAheadBuffer.ElementAt(_readAheadCount);
            // Past the queue, it peeks the inner reader without queuing anything.
            return _textReader.Peek();
        }

        public int ReadAhead()
        {
            if (_readAheadCount < _readAheadBuffer.Count)
                return _readAheadBuffer.ElementAt(_readAheadCount++);
            int letter_code = _textReader.Read();
            _readAheadBuffer.Enqueue(letter_code);
            _readAheadCount++;
            return letter_code;
        }

        public override int Read()
        {
            // Resetting the cursor abandons any unfinished match, so queued characters are handed
            // out one by one.
            _readAheadCount = 0;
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
            // The queue is emptied and the inner reader is closed as well.
            _readAheadBuffer.Clear();
            _readAheadCount = 0;
            _textReader.Close();
        }
    }
}
