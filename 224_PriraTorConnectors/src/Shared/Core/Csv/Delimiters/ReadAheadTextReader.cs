/*
 * Wraps a TextReader so characters past the next one can be examined and then either consumed or
 * given back. ReadAhead and PeekAhead move a cursor over a queue filled from the inner reader,
 * CommitReadAheads discards the characters the cursor passed, and Read and Peek serve queued
 * characters first.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

class ReadAheadTextReader(TextReader text_reader) : TextReader
{
    TextReader _textReader = text_reader;
    Queue<int> _readAheadBuffer = [];
    int _readAheadCount;

    public void CommitReadAheads()
    {
        for (; _readAheadCount > 0; _readAheadCount--)
            _readAheadBuffer.Dequeue();
    }

    public int PeekAhead()
    {
        // Peeks the next character after those already read ahead, taking queued characters first.
        if (_readAheadCount < _readAheadBuffer.Count)
            return _readAheadBuffer.ElementAt(_readAheadCount);
        return _textReader.Peek();
    }

    public int ReadAhead()
    {
        if (_readAheadCount < _readAheadBuffer.Count)
            return _readAheadBuffer.ElementAt(_readAheadCount++);
        var code = _textReader.Read();
        _readAheadBuffer.Enqueue(code);
        _readAheadCount++;
        return code;
    }

    public override int Read()
    {
        // Reading resets the cursor, so uncommitted read-ahead characters come back again in their
        // original order.
        _readAheadCount = 0;
        if (_readAheadBuffer.Count > 0)
        {
            return _readAheadBuffer.Dequeue();
        }

        return _textReader.Read();
    }

    public override int Peek() => _readAheadBuffer.Count > 0 ? _readAheadBuffer.Peek() : _textReader.Peek();

    public override void Close()
    {
        _readAheadBuffer.Clear();
        _readAheadCount = 0;
        _textReader.Close();
    }
}
