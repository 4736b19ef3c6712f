using System.Collections.Generic;
using System.IO;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

/// <summary>
/// Characters taken through ReadAhead are replayed by Read and Peek unless CommitReadAheads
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
    /// This looks past the buffer at the underlying reader, so it sees the character after any that
    /// were read ahead.
    /// </summary>
    public int PeekAhead()
    {
        return _textReader.Peek();
    }

    public int ReadAhead()
    {
        var letter_code = _textReader.Read();
        _readAheadBuffer.Enqueue(letter_code);
        return letter_code;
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
