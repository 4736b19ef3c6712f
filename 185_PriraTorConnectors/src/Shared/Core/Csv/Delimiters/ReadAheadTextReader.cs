/*
 * Wraps a TextReader with a queue so callers can look several characters ahead and then either
 * commit them as consumed or give them back. ReadAhead pulls characters into the queue and counts
 * them, and CommitReadAheads dequeues that many. Read resets the count and serves queued
 * characters first, which returns any uncommitted ones to the stream.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PriraTor.Connectors.Shared.Core.Csv.Delimiters;

internal class ReadAheadTextReader : TextReader
{
    private TextReader _textReader;

    private Queue<int> _readAheadBuffer;
    private int _readAheadCount;

    public ReadAheadTextReader(TextReader text_reader)
    {
        this._textReader = text_reader;
        this._readAheadBuffer = new Queue<int>();
    }

    public void CommitReadAheads()
    {
        for (; this._readAheadCount > 0; this._readAheadCount--)
            this._readAheadBuffer.Dequeue();
    }

    public int PeekAhead()
    {
        // Peeks the next character after those already read ahead, taking queued characters first.
        if (this._readAheadCount < this._readAheadBuffer.Count)
            return this._readAheadBuffer.ElementAt(this._readAheadCount);
        // When the queue holds nothing past the current count, the next character is peeked from
        // the wrapped reader without being consumed.
        return this._textReader.Peek();
    }

    public int ReadAhead()
    {
        if (this._readAheadCount < this._readAheadBuffer.Count)
            return this._readAheadBuffer.ElementAt(this._readAheadCount++);
        var letter_code = this._textReader.Read();

        this._readAheadBuffer.Enqueue(letter_code);
        this._readAheadCount++;

        return letter_code;
    }

    public override int Read()
    {
        // Resetting here drops the read-ahead position, so uncommitted characters become ordinary
        // input again.
        this._readAheadCount = 0;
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
        this._readAheadCount = 0;

        this._textReader.Close();
    }
}
