using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
    /// <summary>
    /// Lets a delimiter matcher consume characters tentatively, then either keep them consumed or
    /// hand them back through Read and Peek.
    /// </summary>
    internal class ReadAheadTextReader : TextReader
    {
        public ReadAheadTextReader(TextReader text_reader)
        {
            _textReader = text_reader;
            _readAheadBuffer = new Queue<int>();
        }

        public void CommitReadAheads()
        {
            // Reading ahead has processed all bytes of the delimiter
            // Go ahead with processing the field if required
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
            int letter_code = _textReader.Read();

            // read ahead has meen invoked, put value in ahead buffer to be read in the normal course of parsing
            _readAheadBuffer.Enqueue(letter_code);
            _readAheadCount++;

            return letter_code;
        }
        
        /// <summary>
        /// Queued read-ahead characters are returned first, in the order they were read.
        /// </summary>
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
        
        public override void Close()
        {
            _readAheadBuffer.Clear();
            _readAheadCount = 0;
            _textReader.Close();
        }

        private TextReader _textReader;
        private Queue<int> _readAheadBuffer;
        private int _readAheadCount;
    }
}
