namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

/// <summary>
/// Characters taken by ReadAhead stay queued, and Read and Peek return them first unless
/// CommitReadAheads throws them away.
/// </summary>
internal class ReadAheadTextReader : TextReader
{
    #region Private member variables...

    private TextReader _textReader;
    private Queue<int> _readAheadBuffer;

    #endregion

    public ReadAheadTextReader(TextReader text_reader)
    {
        _textReader = text_reader;
        _readAheadBuffer = new Queue<int>();
    }

    public void CommitReadAheads()
    {
        _readAheadBuffer.Clear();
    }

    public int PeekAhead()
    {
        // Skips the queue on purpose so that matching can keep going forward.
        return _textReader.Peek();
    }

    public int ReadAhead()
    {
        var value = _textReader.Read();
        _readAheadBuffer.Enqueue(value);

        return value;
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
