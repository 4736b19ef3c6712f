// Stand-in for the MicrXpress MICR (cheque line) recognition engine and its managed face (namespace
// Drarivan.MicrXpressSdk). The engine is a native Windows library that cannot be had here, so this
// plain stand-in keeps only the members that Core's MicrRecognition calls: the reader finds no text
// lines in any image, and the runtime unlock codes are refused, as the engine refuses codes it does
// not accept.
using System;
using System.Drawing;

namespace Drarivan.MicrXpressSdk
{
    public class MicrXpress : IDisposable
    {
        public MicrXpress()
        {
            Licensing = new Licensing();
            Reader = new Reader();
        }

        public Licensing Licensing { get; }

        public Reader Reader { get; }

        public void Dispose()
        {
        }
    }

    public class Licensing
    {
        public void UnlockRunTime(int code1, int code2, int code3, int code4)
        {
            throw new InvalidOperationException("MicrXpress: the runtime unlock codes are not valid here.");
        }
    }

    public class Reader
    {
        /// <summary>
        /// Reads the MICR line of the image behind the DIB handle; the stand-in recognises nothing.
        /// </summary>
        public TextBlockResult AnalyzeField(IntPtr hdib)
        {
            if (hdib == IntPtr.Zero)
            {
                throw new ArgumentException("No image was given.", nameof(hdib));
            }
            return new TextBlockResult(Array.Empty<TextLineResult>());
        }
    }

    public class TextBlockResult
    {
        private readonly TextLineResult[] _lines;

        internal TextBlockResult(TextLineResult[] lines) => _lines = lines;

        public int NumberTextLines => _lines.Length;

        public TextLineResult TextLine(int index) => _lines[index];
    }

    public class TextLineResult
    {
        private readonly CharacterResult[] _characters;

        internal TextLineResult(CharacterResult[] characters) => _characters = characters;

        public int NumberCharacters => _characters.Length;

        public CharacterResult Character(int index) => _characters[index];
    }

    public class CharacterResult
    {
        public Rectangle Area { get; init; }

        public string Text { get; init; } = string.Empty;

        public int Confidence { get; init; }
    }
}
