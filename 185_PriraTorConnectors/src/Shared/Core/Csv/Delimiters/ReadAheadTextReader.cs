using System.Collections.Generic;
using System.IO;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

/// <summary>
/// Lets a matcher consume characters tentatively; unless committed, they are replayed by Read and
/// Peek in order.
/// </summary>
internal class ReadAheadTextReader : TextReader
{
    private TextReader _textReader;

    private Queue<int> _readAheadBuffer;

    public ReadAheadTextReader(TextReader text_reader)
    {
        this._textReader = text_reader;
        this._readAheadBuffer = new Queue<int>();
    }

    public void CommitReadAheads()
    {
        this._readAheadBuffer.Clear();
    }

    public int PeekAhead()
    {
        // Peeks the underlying reader, past any queued characters, which is what a matcher needs
        // while matching ahead.
        return this._textReader.Peek();
    }

    public int ReadAhead()
    {
        var letter_code = this._textReader.Read();

        this._readAheadBuffer.Enqueue(letter_code);

        return letter_code;
    }

    public override int Read()
    {
        if (this._readAheadBuffer.Count > 0)
        {
            return this._readAheadBuffer.Dequeue();
        }

        return this._textReader.Read();
    }

    public override int Peek()
    {
        if (this._readAheadBuffer.Count > 0)
        {
            return this._readAheadBuffer.Peek();
        }

        return this._textReader.Peek();
    }

    public override void Close()
    {
        this._readAheadBuffer.Clear();

        this._textReader.Close();
    }
}
