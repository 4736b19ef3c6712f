using System.Collections.Generic;
using System.IO;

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
            _readAheadBuffer.Clear();
        }

        /// <summary>
        /// Peeks the wrapped reader rather than the queue, so successive calls walk forward through
        /// the delimiter.
        /// </summary>
        public int PeekAhead()
        {
            return _textReader.Peek();
        }

        public int ReadAhead()
        {
            int letter_code = _textReader.Read();

            // read ahead has meen invoked, put value in ahead buffer to be read in the normal course of parsing
            _readAheadBuffer.Enqueue(letter_code);

            return letter_code;
        }
        
        /// <summary>
        /// Queued read-ahead characters are returned first, in the order they were read.
        /// </summary>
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
        
        public override void Close()
        {
            _readAheadBuffer.Clear();
            _textReader.Close();
        }

        private TextReader _textReader;
        private Queue<int> _readAheadBuffer;
    }
}
