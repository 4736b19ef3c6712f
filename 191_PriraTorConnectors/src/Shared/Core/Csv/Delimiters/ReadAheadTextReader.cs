namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters
{
	/// <summary>
	/// Chars read by ReadAhead are queued and handed back by Read and Peek until CommitReadAheads
	/// discards them.
	/// </summary>
	internal class ReadAheadTextReader(TextReader text_reader) : TextReader
	{
		public void CommitReadAheads()
			=> _readAheadBuffer.Clear();

		/// <summary>
		/// Looks at the underlying reader and skips the queue, so it reads past chars already read
		/// ahead.
		/// </summary>
		public int PeekAhead()
			=> _textReader.Peek();

		public int ReadAhead()
		{
			var letter_code = _textReader.Read();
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

		private System.IO.TextReader _textReader = text_reader;
		private Queue<int> _readAheadBuffer = new Queue<int>();
	}
}
