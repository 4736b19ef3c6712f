using System.Collections.Generic;
using System.IO;
using System.Linq;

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
        private int _readAheadPosition;

        public ReadAheadTextReader(TextReader text_reader)
        {
            _textReader = text_reader;
            _readAheadBuffer = new Queue<int>();
        }

        public void CommitReadAheads()
        {
            for (; _readAheadPosition > 0; _readAheadPosition--)
                _readAheadBuffer.Dequeue();
        }

        /// <summary>
        /// Peeks the character after those already read ahead in the current match, taking it
        /// from the queue while queued characters remain.
        /// </summary>
        public int PeekAhead() => _readAheadPosition < _readAheadBuffer.Count ? _readAheadBuffer.ElementAt(_readAheadPosition) : _textReader.Peek();

        public int ReadAhead()
        {
            if (_readAheadPosition < _readAheadBuffer.Count)
                return _readAheadBuffer.ElementAt(_readAheadPosition++);
            var text = _textReader.Read();
            _readAheadBuffer.Enqueue(text);
            _readAheadPosition++;
            return text;
        }

        public override int Read()
        {
            _readAheadPosition = 0;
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
            _readAheadPosition = 0;
            _textReader.Close();
        }
    }
}
