/*
 * Wraps a TextReader with a queue of characters read ahead. _readAheadCount counts the queued
 * characters the current look-ahead has passed; PeekAhead and ReadAhead move past them, and
 * CommitReadAheads drops them as consumed. Read and Peek serve the queue first, so characters that
 * were never committed come back in order.
 */
namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

internal class ReadAheadTextReader : TextReader
{
    #region Private member variables...

    private TextReader _textReader;
    private Queue<int> _readAheadBuffer;
    private int _readAheadCount;

    #endregion

    public ReadAheadTextReader(TextReader text_reader)
    {
        _textReader = text_reader;
        _readAheadBuffer = new Queue<int>();
    }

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
        var value = _textReader.Read();
        _readAheadBuffer.Enqueue(value);
        _readAheadCount++;

        return value;
    }

    public override int Read()
    {
        // Resetting the count makes any failed look-ahead start again from the head of the queue.
        _readAheadCount = 0;
        return _readAheadBuffer.Count > 0 ? _readAheadBuffer.Dequeue() : _textReader.Read();
    }

    public override int Peek()
    {
        return _readAheadBuffer.Count > 0 ? _readAheadBuffer.Peek() : _textReader.Peek();
    }

    public override void Close()
    {
        _readAheadBuffer.Clear();
        _readAheadCount = 0;
        _textReader.Close();
    }
}
