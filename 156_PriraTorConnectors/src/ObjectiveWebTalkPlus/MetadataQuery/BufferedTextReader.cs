/*
 * Wraps a TextReader with a small look-ahead queue so callers can inspect one character before
 * consuming it, and counts consumed characters. Peek and Read refill the queue only when it is
 * empty, pulling up to fifty characters at a time. CharPosition starts at -1 and becomes the
 * zero-based index of the last character returned by Read.
 */
using System.IO;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.MetadataQuery;

internal class BufferedTextReader
{
    private readonly TextReader _textReader;
    private readonly int _bufferLength = 50;
    private Queue<char> _charBuffer;
    public int CharPosition { get; private set; }

    public BufferedTextReader(TextReader text_reader)
    {
        _textReader = text_reader;
        _charBuffer = new Queue<char>(_bufferLength);
        CharPosition = -1;
    }

    private bool EnsureBuffer()
    {
        while (_charBuffer.Count < _bufferLength)
        {
            var next_char = _textReader.Read();
            if (next_char == -1)
            {
                // At end of stream this reports whether any characters were queued before input
                // ran out, so an empty input makes Peek and Read return false.
                return _charBuffer.Any();
            }

            _charBuffer.Enqueue((char) next_char);
        }

        return true;
    }

    public bool Peek(out char next_char)
    {
        if (_charBuffer.Count == 0 && !EnsureBuffer())
        {
            next_char = default(char);
            return false;
        }

        next_char = _charBuffer.Peek();
        return true;
    }

    public bool Read(out char next_char)
    {
        if (_charBuffer.Count == 0 && !EnsureBuffer())
        {
            next_char = default(char);
            return false;
        }

        next_char = _charBuffer.Dequeue();
        CharPosition++;
        return true;
    }
}
