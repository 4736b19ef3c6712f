using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

/// <summary>
/// Wraps a text reader to allow characters to be read ahead
/// </summary>
/// <remarks>
/// Allows for a number of characters to be read ahead and 'committed' once they are legitimately processed/skipped, or 'ignored'
/// when the matched characters don't result in a successful match when parsing.
/// </remarks>
internal class ReadAheadTextReader : TextReader
{
    private TextReader _textReader;

    private Queue<int> _readAheadBuffer;
    private int _readAheadCount;

    /// <summary>
    /// Initialises a new instance of the <see cref="ReadAheadTextReader"/> class
    /// </summary>
    /// <param name="text_reader">The source text reader</param>
    public ReadAheadTextReader(TextReader text_reader)
    {
        _textReader = text_reader;
        _readAheadBuffer = new Queue<int>();
    }

    /// <summary>
    /// Removes the characters read ahead in the current match
    /// </summary>
    public void CommitReadAheads()
    {
        for (; _readAheadCount > 0; _readAheadCount--)
            _readAheadBuffer.Dequeue();
    }

    /// <summary>
    /// Returns the next character after those already read ahead, from the buffer or the source <see cref="TextReader"/>, without removing it
    /// </summary>
    /// <returns>The next character code, or -1 if none available</returns>
    public int PeekAhead()
    {
        if (_readAheadCount < _readAheadBuffer.Count)
            return _readAheadBuffer.ElementAt(_readAheadCount);
        return _textReader.Peek();
    }

    /// <summary>
    /// Retrieves the next character from the source <see cref="TextReader"/>, returns it and buffers it,
    /// </summary>
    /// <returns>The character code read</returns>
    public int ReadAhead()
    {
        // A -1 at end of input is queued too, and Read hands it back later as end of input.
        if (_readAheadCount < _readAheadBuffer.Count)
            return _readAheadBuffer.ElementAt(_readAheadCount++);
        var letter_code = _textReader.Read();
        _readAheadBuffer.Enqueue(letter_code);
        _readAheadCount++;
        return letter_code;
    }

    /// <inheritdoc/>
    public override int Read()
    {
        _readAheadCount = 0;
        // Buffered characters are returned before new ones from the source so the order of the
        // input is kept.
        if (_readAheadBuffer.Count > 0)
        {
            return _readAheadBuffer.Dequeue();
        }

        return _textReader.Read();
    }

    /// <inheritdoc/>
    public override int Peek()
    {
        if (_readAheadBuffer.Count > 0)
        {
            return _readAheadBuffer.Peek();
        }

        return _textReader.Peek();
    }

    /// <inheritdoc/>
    public override void Close()
    {
        _readAheadBuffer.Clear();
        _readAheadCount = 0;
        _textReader.Close();
    }
}
