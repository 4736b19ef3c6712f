namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

using System.Collections.Generic;
using System.IO;

/// <summary>
/// Characters taken by ReadAhead are buffered and returned again by Read and Peek until
/// CommitReadAheads discards them.
/// </summary>
internal class ReadAheadTextReader : TextReader
{
	private TextReader _textReader;
	private Queue<int> _readAheadBuffer;

	public ReadAheadTextReader(TextReader text_reader)
	{
		_textReader = text_reader;
		_readAheadBuffer = [];
	}

	public void CommitReadAheads()
	{
		_readAheadBuffer.Clear();
	}

	/// <summary>
	/// Peeks the underlying reader past the buffer, so matching sees the character after those
	/// already read ahead.
	/// </summary>
	public int PeekAhead()
	{
		return _textReader.Peek();
	}

	public int ReadAhead()
	{
		var c = _textReader.Read();
		_readAheadBuffer.Enqueue(c);
		return c;
	}

	public override int Read()
	{
		return _readAheadBuffer.Count > 0 ? _readAheadBuffer.Dequeue() : _textReader.Read();
	}

	public override int Peek()
	{
		return _readAheadBuffer.Count > 0 ? _readAheadBuffer.Peek() : _textReader.Peek();
	}

	public override void Close()
	{
		_readAheadBuffer.Clear();
		_textReader.Close();
	}
}
