using System.Collections.Generic;
using System.IO;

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
    /// Clears the read-ahead cache.
    /// </summary>
    public void CommitReadAheads()
    {
        // Drops every queued character, so this must be called only after a full match.
        _readAheadBuffer.Clear();
    }

    /// <summary>
    /// Peeks at the next letter code in the underlying stream.
    /// </summary>
    public int PeekAhead()
    {
        // Skips the queue on purpose, so this always looks past characters already read ahead.
        return _textReader.Peek();
    }

    public int ReadAhead()
    {
        var letterCode = _textReader.Read();
        _readAheadBuffer.Enqueue(letterCode);
        return letterCode;
    }

    public override int Read()
    {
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
        _textReader.Close();
    }

    private TextReader _textReader;

    private Queue<int> _readAheadBuffer;
}
