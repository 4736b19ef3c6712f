using System.Collections.Generic;
using System.IO;

namespace PriraTor.Data.Parsing.Csv.Delimiters
{
    /// <summary>
    /// <see cref="TextReader"/> implementation that allows <see cref="TextReader.Read()"/>/<see cref="TextReader.Peek()"/>
    /// operations to look ahead <em>n</em> times before committing.
    /// <para>
    /// This is useful when CSV parser needs to look at multiple characters to see if they match a delimiter value, but
    /// still needs to allow the other characters to be read normally when a match isn't found.
    /// </para>
    /// </summary>
    public class ReadAheadTextReader : TextReader
    {
        /// <summary>
        /// Characters read with ReadAhead sit in the queue until committed. Read and Peek serve
        /// them first, so an uncommitted look-ahead is replayed in order.
        /// </summary>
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
        /// Peeks the underlying reader and skips the queue, so successive look-aheads see past
        /// characters already read ahead.
        /// </summary>
        public int PeekAhead() => _textReader.Peek();

        public int ReadAhead()
        {
            var text = _textReader.Read();
            _readAheadBuffer.Enqueue(text);
            return text;
        }

        public override int Read()
        {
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
            _textReader.Close();
        }
    }
}
