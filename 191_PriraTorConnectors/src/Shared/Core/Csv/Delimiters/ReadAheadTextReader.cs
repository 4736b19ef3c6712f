/*
 * TextReader wrapper that lets a caller read characters tentatively, then consume them with
 * CommitReadAheads or give them back. Read-ahead characters sit in a queue with a count of how
 * many are tentatively taken. Read and Peek serve the queue first, and Read resets the count, so
 * uncommitted characters come back in order.
 */
namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
	internal class ReadAheadTextReader(TextReader text_reader) : TextReader
	{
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
			var letter_code = _textReader.Read();
			_readAheadBuffer.Enqueue(letter_code);
			_readAheadCount++;

			return letter_code;
		}

		public override int Read()
		{
			// Resetting first means an abandoned read-ahead can't hide queued characters from
			// later PeekAhead calls.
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

		private System.IO.TextReader _textReader = text_reader;
		private Queue<int> _readAheadBuffer = new Queue<int>();
		private int _readAheadCount;
	}
}
