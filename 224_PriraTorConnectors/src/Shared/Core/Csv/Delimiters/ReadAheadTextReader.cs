using System.Collections.Generic;
using System.IO;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

/// <summary>
/// Characters taken with ReadAhead are queued and handed back by Read and Peek until
/// CommitReadAheads discards them, which undoes a partial match.
/// </summary>
class ReadAheadTextReader(TextReader text_reader) : TextReader
{
    TextReader _textReader = text_reader;
    Queue<int> _readAheadBuffer = [];

    public void CommitReadAheads()
    {
        _readAheadBuffer.Clear();
    }

    public int PeekAhead()
    {
        // Bypasses the queue and looks at the underlying reader.
        return _textReader.Peek();
    }

    public int ReadAhead()
    {
        var code = _textReader.Read();
        _readAheadBuffer.Enqueue(code);
        return code;
    }

    public override int Read()
    {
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
        _textReader.Close();
    }
}
