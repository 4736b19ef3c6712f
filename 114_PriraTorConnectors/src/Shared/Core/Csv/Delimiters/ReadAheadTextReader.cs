using System.Collections.Generic;
using System.IO;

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
    /// Removes any currently buffered read-ahead characters
    /// </summary>
    public void CommitReadAheads()
    {
        _readAheadBuffer.Clear();
    }

    /// <summary>
    /// Returns the next available character in the source <see cref="TextReader"/> without removing it from the reader
    /// </summary>
    /// <returns>The next character code, or -1 if none available</returns>
    public int PeekAhead()
    {
        // This looks at the source reader, not the buffer, so it checks the character after any
        // already read ahead.
        return _textReader.Peek();
    }

    /// <summary>
    /// Retrieves the next character from the source <see cref="TextReader"/>, returns it and buffers it,
    /// </summary>
    /// <returns>The character code read</returns>
    public int ReadAhead()
    {
        // A -1 at end of input is queued too, and Read hands it back later as end of input.
        var letter_code = _textReader.Read();
        _readAheadBuffer.Enqueue(letter_code);
        return letter_code;
    }

    /// <inheritdoc/>
    public override int Read()
    {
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
        _textReader.Close();
    }
}
