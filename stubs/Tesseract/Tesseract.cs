// Stand-in for the Tesseract OCR engine and its .NET wrapper (namespace Tesseract). The native
// engine is not served here, so this plain stand-in keeps only the members that the project's OCR
// engines (097, 239) call. Images are read for real (TIFF through BitMiracle.LibTiff.NET); the
// engine itself recognises nothing: a processed page has no words, no rotation and no skew.
using System;
using System.IO;
using BitMiracle.LibTiff.Classic;

namespace Tesseract
{
    public enum EngineMode { TesseractOnly, LstmOnly, TesseractAndLstm, Default }

    public enum PageSegMode { OsdOnly, AutoOsd, AutoOnly, Auto, SingleColumn, SingleBlockVertText, SingleBlock, SingleLine, SingleWord, CircleWord, SingleChar, SparseText, SparseTextOsd, RawLine }

    public enum PageIteratorLevel { Block, Para, TextLine, Word, Symbol }

    public enum ImageFormat { Bmp, JfifJpeg, Png, Tiff, TiffPackBits, TiffRle, TiffG3, TiffG4, TiffLzw, TiffZip, Pnm, Ps, Gif, Default }

    public class TesseractException : Exception
    {
        public TesseractException(string message) : base(message) { }
    }

    public class TesseractEngine : IDisposable
    {
        /// <summary>
        /// Like the engine, fails when the trained data for the language is not in the data folder.
        /// </summary>
        public TesseractEngine(string datapath, string language, EngineMode engineMode)
        {
            var trained_data = Path.Combine(datapath ?? string.Empty, language + ".traineddata");
            if (!File.Exists(trained_data))
                throw new TesseractException("Failed to initialise tesseract engine: " + trained_data + " not found.");
        }

        public bool IsDisposed { get; private set; }

        public Page Process(Pix image, PageSegMode pageSegMode)
        {
            if (IsDisposed) throw new ObjectDisposedException(nameof(TesseractEngine));
            if (image == null) throw new ArgumentNullException(nameof(image));
            return new Page(image);
        }

        public void Dispose() => IsDisposed = true;
    }

    public struct Scew
    {
        public Scew(float angle, float confidence) { Angle = angle; Confidence = confidence; }
        public float Angle { get; }
        public float Confidence { get; }
    }

    public struct Rect
    {
        public Rect(int x, int y, int width, int height) { X1 = x; Y1 = y; Width = width; Height = height; }
        public int X1 { get; }
        public int Y1 { get; }
        public int Width { get; }
        public int Height { get; }
    }

    public class FontInfo
    {
        public string Name { get; set; } = string.Empty;
        public bool IsBold { get; set; }
        public bool IsItalic { get; set; }
    }

    public class FontAttributes
    {
        public FontInfo FontInfo { get; set; } = new FontInfo();
        public int PointSize { get; set; }
    }

    /// <summary>A page image, read from TIFF data; the data is kept as given.</summary>
    public class Pix : IDisposable
    {
        private readonly byte[] _data;

        private Pix(byte[] data, int width, int height, int depth)
        {
            _data = data;
            Width = width;
            Height = height;
            Depth = depth;
        }

        public int Width { get; }
        public int Height { get; }
        /// <summary>Bits per pixel: the TIFF's bits per sample times its samples per pixel.</summary>
        public int Depth { get; }

        public static Pix LoadTiffFromMemory(byte[] bytes)
        {
            using var stream = new MemoryStream(bytes, false);
            using var tiff = Tiff.ClientOpen("memory", "r", stream, new TiffStream());
            if (tiff == null)
                throw new IOException("Failed to load image from memory.");
            int width = tiff.GetField(TiffTag.IMAGEWIDTH)[0].ToInt();
            int height = tiff.GetField(TiffTag.IMAGELENGTH)[0].ToInt();
            int bits = tiff.GetField(TiffTag.BITSPERSAMPLE)?[0].ToInt() ?? 1;
            int samples = tiff.GetField(TiffTag.SAMPLESPERPIXEL)?[0].ToInt() ?? 1;
            return new Pix(bytes, width, height, bits * samples);
        }

        /// <summary>
        /// Loads a TIFF or PNG image from memory (the formats the project's engines hand in); the
        /// PNG's size and depth are read from its header.
        /// </summary>
        public static Pix LoadFromMemory(byte[] bytes)
        {
            if (bytes.Length >= 4 && ((bytes[0] == 'I' && bytes[1] == 'I' && bytes[2] == 42 && bytes[3] == 0)
                || (bytes[0] == 'M' && bytes[1] == 'M' && bytes[2] == 0 && bytes[3] == 42)))
                return LoadTiffFromMemory(bytes);
            byte[] png = { 137, 80, 78, 71, 13, 10, 26, 10 };
            if (bytes.Length >= 26 && bytes.AsSpan(0, 8).SequenceEqual(png))
            {
                int readInt(int at) => (bytes[at] << 24) | (bytes[at + 1] << 16) | (bytes[at + 2] << 8) | bytes[at + 3];
                int channels = bytes[25] switch { 2 => 3, 4 => 2, 6 => 4, _ => 1 };
                return new Pix(bytes, readInt(16), readInt(20), bytes[24] * channels);
            }
            throw new IOException("Failed to load image from memory.");
        }

        /// <summary>The stand-in finds no skew: the image comes back as it is.</summary>
        public Pix Deskew(out Scew scew)
        {
            scew = new Scew(0f, 0f);
            return new Pix(_data, Width, Height, Depth);
        }

        /// <summary>Writes the image data as loaded (a TIFF), whatever TIFF compression is asked for.</summary>
        public void Save(string filename, ImageFormat? format = null)
        {
            File.WriteAllBytes(filename, _data);
        }

        public void Dispose() { }
    }

    /// <summary>The result of processing a page; the stand-in engine recognises nothing on it.</summary>
    public class Page : IDisposable
    {
        internal Page(Pix image) { Image = image; }

        public Pix Image { get; }

        public ResultIterator GetIterator() => new ResultIterator();

        public void DetectBestOrientation(out int orientation, out float confidence)
        {
            orientation = 0;
            confidence = 0f;
        }

        public void Dispose() { }
    }

    /// <summary>Walks the recognised words of a page: with the stand-in engine there are none.</summary>
    public class ResultIterator : IDisposable
    {
        public void Begin() { }
        public bool Next(PageIteratorLevel level) => false;
        public bool Next(PageIteratorLevel level, PageIteratorLevel element) => false;
        public string GetText(PageIteratorLevel level) => null;
        public float GetConfidence(PageIteratorLevel level) => 0f;
        public FontAttributes GetWordFontAttributes() => null;
        public bool TryGetBoundingBox(PageIteratorLevel level, out Rect bounds) { bounds = default; return false; }
        public bool TryGetBaseline(PageIteratorLevel level, out Rect bounds) { bounds = default; return false; }
        public void Dispose() { }
    }
}
