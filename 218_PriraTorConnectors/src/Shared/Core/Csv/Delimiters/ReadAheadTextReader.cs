/*
 * Wraps a TextReader with a queue of characters read beyond the current position. A matcher can
 * look several characters ahead and then either keep or give back what it read. PeekAhead and
 * ReadAhead walk a cursor through the queue before pulling from the inner reader, and
 * CommitReadAheads drops the walked characters. Read serves queued characters first and resets the
 * cursor, which undoes an uncommitted look-ahead. Peek sees the queue head, not the cursor.
 */
namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

using System.Collections.Generic;
using System.IO;
using System.Linq;

internal class ReadAheadTextReader : TextReader
{
	private TextReader _textReader;
	private Queue<int> _readAheadBuffer;
	private int _readAheadPosition;

	public ReadAheadTextReader(TextReader text_reader)
	{
		_textReader = text_reader;
		_readAheadBuffer = [];
	}

	public void CommitReadAheads()
	{
		for (; _readAheadPosition > 0; _readAheadPosition--)
			_readAheadBuffer.Dequeue();
	}

	/// <summary>
	/// Peeks the character after those already read ahead in the current match, taking it from
	/// the buffer while queued characters remain.
	/// </summary>
	public int PeekAhead()
	{
		return _readAheadPosition < _readAheadBuffer.Count ? _readAheadBuffer.ElementAt(_readAheadPosition) : _textReader.Peek();
	}

	public int ReadAhead()
	{
		if (_readAheadPosition < _readAheadBuffer.Count)
			return _readAheadBuffer.ElementAt(_readAheadPosition++);
		var c = _textReader.Read();
		_readAheadBuffer.Enqueue(c);
		_readAheadPosition++;
		return c;
	}

	public override int Read()
	{
		_readAheadPosition = 0;
		return _readAheadBuffer.Count > 0 ? _readAheadBuffer.Dequeue() : _textReader.Read();
	}

	public override int Peek()
	{
		return _readAheadBuffer.Count > 0 ? _readAheadBuffer.Peek() : _textReader.Peek();
	}

	public override void Close()
	{
		_readAheadBuffer.Clear();
		_readAheadPosition = 0;
		_textReader.Close();
	}
}
