using System.Collections.Generic;
using System.IO;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
    /// <summary>
    /// Characters taken by ReadAhead are replayed by Read and Peek until CommitReadAheads drops
    /// them.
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

        public void CommitReadAheads()
        {
            _readAheadBuffer.Clear();
        }

        public int PeekAhead()
        {
            // Peeks at the underlying reader, skipping the queue, so it looks past characters
            // already read ahead.
            return _textReader.Peek();
        }

        public int ReadAhead()
        {
            int letter_code = _textReader.Read();
            _readAheadBuffer.Enqueue(letter_code);
            return letter_code;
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
        public override void Close()
        {
            _readAheadBuffer.Clear();
            _textReader.Close();
        }
    }
}
