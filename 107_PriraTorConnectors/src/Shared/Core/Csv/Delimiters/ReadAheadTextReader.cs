using System.Collections.Generic;
using System.IO;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

/// <summary>
/// Characters taken by ReadAhead are queued and replayed by Read and Peek until CommitReadAheads
/// discards them.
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

    /// <summary>
    /// Peeks the underlying reader, past any queued characters, so consecutive read-aheads see the
    /// next unread character.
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
