using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

/// <summary>
/// Wraps a reader so characters consumed while testing for a delimiter can be replayed if the match
/// fails.
/// </summary>
internal class ReadAheadTextReader : TextReader
{
    public ReadAheadTextReader(TextReader text_reader)
    {
        _textReader = text_reader;
        _readAheadBuffer = [];
    }

    /// <summary>
    /// Drops the characters read ahead in the current match.
    /// </summary>
    public void CommitReadAheads()
    {
        // Drops the characters read ahead, so this must be called only after a full match.
        for (; _readAheadCount > 0; _readAheadCount--)
            _readAheadBuffer.Dequeue();
    }

    /// <summary>
    /// Peeks at the next letter code after those already read ahead, taking queued ones first.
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
        var letterCode = _textReader.Read();
        _readAheadBuffer.Enqueue(letterCode);
        _readAheadCount++;
        return letterCode;
    }

    public override int Read()
    {
        _readAheadCount = 0;
        if (_readAheadBuffer.Count > 0)
        {
            // Replayed characters come first so the original order is kept.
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
