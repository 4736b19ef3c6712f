using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
    /// <summary>
    /// <see cref="TextReader"/> implementation that allows <see cref="TextReader.Read()"/>/<see cref="TextReader.Peek()"/>
    /// operations to look ahead <em>n</em> times before committing.
    /// <para>
    /// This is useful when CSV parser needs to look at multiple characters to see if they match a delimiter value, but
    /// still needs to allow the other characters to be read normally when a match isn't found.
    /// </para>
    /// </summary>
    internal class ReadAheadTextReader : TextReader
    {
        /// <summary>
        /// Characters read with ReadAhead sit in the queue until committed. Read and Peek serve
        /// them first, so an uncommitted look-ahead is replayed in order.
        /// </summary>
        private TextReader _textReader;
        private Queue<int> _readAheadBuffer;
        private int _readAheadCount;

        public ReadAheadTextReader(TextReader text_reader)
        {
            _textReader = text_reader;
            _readAheadBuffer = new Queue<int>();
        }

        public void CommitReadAheads()
        {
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
            return _textReader.Peek();
        }

        public int ReadAhead()
        {
            if (_readAheadCount < _readAheadBuffer.Count)
                return _readAheadBuffer.ElementAt(_readAheadCount++);
            var text = _textReader.Read();
            _readAheadBuffer.Enqueue(text);
            _readAheadCount++;
            return text;
        }

        public override int Read()
        {
            _readAheadCount = 0;
            if (_readAheadBuffer.Count > 0)
            {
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

        /// <summary>
        /// Closing also closes the wrapped reader.
        /// </summary>
        public override void Close()
        {
            _readAheadBuffer.Clear();
            _readAheadCount = 0;
            _textReader.Close();
        }
    }
}
