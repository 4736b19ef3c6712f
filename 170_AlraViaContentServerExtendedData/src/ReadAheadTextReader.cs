/*
 * Wraps a TextReader with a character queue so that callers can look several characters ahead and
 * then consume them. EnsureBuffer pulls from the underlying reader only until the queue holds the
 * requested count or the reader ends. Peek copies from the queue without removing anything, while
 * Read and TryRead dequeue. Once input runs out, the methods return fewer characters, an empty
 * span, or false with '\0', rather than throwing.
 */
namespace AlraVia.ContentServer.ExtendedData;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal class ReadAheadTextReader
{
    private readonly TextReader _textReader;
    private readonly Queue<char> _readAheadBuffer;

    public ReadAheadTextReader(TextReader text_reader)
    {
        _textReader = text_reader;
        _readAheadBuffer = new Queue<char>();
    }

    /// <summary>
    /// Reading stops at -1, so afterwards the queue may hold fewer than minimum_count characters.
    /// </summary>
    private void EnsureBuffer(int minimum_count)
    {
        while (_readAheadBuffer.Count < minimum_count)
        {
            var c = _textReader.Read();
            if (c == -1)
                break;
            _readAheadBuffer.Enqueue((char)c);
        }
    }

    /// <summary>
    /// Returns a fresh array, so writing into the span leaves the queue unchanged.
    /// </summary>
    public Span<char> Peek(int count)
    {
        EnsureBuffer(count);

        if (_readAheadBuffer.Count == 0)
        {
            return Span<char>.Empty;
        }

        return _readAheadBuffer.Take(count).ToArray().AsSpan();
    }

    public bool TryPeek(out char c)
    {
        EnsureBuffer(1);

        if (_readAheadBuffer.Count > 0)
        {
            c = _readAheadBuffer.Peek();
            return true;
        }

        c = '\0';
        return false;
    }

    public Span<char> Read(int count)
    {
        EnsureBuffer(count);

        if (_readAheadBuffer.Count == 0)
        {
            return Span<char>.Empty;
        }

        count = Math.Min(count, _readAheadBuffer.Count);

        Span<char> result = new char[count];
        for (var i = 0; i < count; i++)
        {
            result[i] = _readAheadBuffer.Dequeue();
        }

        return result;
    }

    public bool TryRead(out char c)
    {
        EnsureBuffer(1);

        if (_readAheadBuffer.Count > 0)
        {
            c = _readAheadBuffer.Dequeue();
            return true;
        }

        c = '\0';
        return false;
    }
}
