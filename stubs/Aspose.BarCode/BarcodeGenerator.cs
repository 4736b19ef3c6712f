// Stand-in for Aspose.BarCode (paid, not served for use here): the barcode generator that the
// web-app filter method "barcode" calls. Encoding is handed on to ZXing.Net; the symbol is written
// as a PNG here. Only the members the callers use are kept.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using ZXing;
using ZXing.PDF417;
using ZXing.PDF417.Internal;

namespace Aspose.BarCode.Generation
{
    public class BaseEncodeType
    {
        internal BaseEncodeType(string typeName, BarcodeFormat format)
        {
            TypeName = typeName;
            Format = format;
        }

        public string TypeName { get; }

        internal BarcodeFormat Format { get; }

        public override string ToString() => TypeName;
    }

    public class SymbologyEncodeType : BaseEncodeType
    {
        internal SymbologyEncodeType(string typeName, BarcodeFormat format) : base(typeName, format)
        {
        }
    }

    public static class EncodeTypes
    {
        public static readonly SymbologyEncodeType Pdf417 = new SymbologyEncodeType("Pdf417", BarcodeFormat.PDF_417);
        public static readonly SymbologyEncodeType QR = new SymbologyEncodeType("QR", BarcodeFormat.QR_CODE);
        public static readonly SymbologyEncodeType DataMatrix = new SymbologyEncodeType("DataMatrix", BarcodeFormat.DATA_MATRIX);
        public static readonly SymbologyEncodeType Aztec = new SymbologyEncodeType("Aztec", BarcodeFormat.AZTEC);
        public static readonly SymbologyEncodeType Code128 = new SymbologyEncodeType("Code128", BarcodeFormat.CODE_128);
        public static readonly SymbologyEncodeType Code39 = new SymbologyEncodeType("Code39", BarcodeFormat.CODE_39);
        public static readonly SymbologyEncodeType EAN13 = new SymbologyEncodeType("EAN13", BarcodeFormat.EAN_13);

        private static readonly SymbologyEncodeType[] All = { Pdf417, QR, DataMatrix, Aztec, Code128, Code39, EAN13 };

        /// <summary>
        /// Reads a type from its text form "Index:n;Name:TypeName"; the name is matched ignoring case.
        /// </summary>
        public static bool TryParse(string parsingType, out BaseEncodeType result)
        {
            result = null;
            if (string.IsNullOrEmpty(parsingType))
            {
                return false;
            }

            var name = parsingType;
            foreach (var part in parsingType.Split(';'))
            {
                if (part.StartsWith("Name:", StringComparison.OrdinalIgnoreCase))
                {
                    name = part.Substring("Name:".Length);
                }
            }

            foreach (var type in All)
            {
                if (string.Equals(type.TypeName, name.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    result = type;
                    return true;
                }
            }

            return false;
        }
    }

    public enum EnableChecksum
    {
        Default,
        Yes,
        No
    }

    public enum CodeLocation
    {
        Below,
        Above,
        None
    }

    public enum BarCodeImageFormat
    {
        Png
    }

    public class CodetextParameters
    {
        public CodeLocation Location { get; set; } = CodeLocation.Below;
    }

    public class Pdf417Parameters
    {
        /// <summary>
        /// Data columns of the symbol; 0 lets the encoder choose.
        /// </summary>
        public int Columns { get; set; }
    }

    public class BarcodeParameters
    {
        public EnableChecksum IsChecksumEnabled { get; set; }

        public CodetextParameters CodeTextParameters { get; } = new CodetextParameters();

        public Pdf417Parameters Pdf417 { get; } = new Pdf417Parameters();
    }

    public class BaseGenerationParameters
    {
        public BarcodeParameters Barcode { get; } = new BarcodeParameters();

        public float Resolution { get; set; } = 96f;
    }

    public class BarcodeGenerator
    {
        public BarcodeGenerator(SymbologyEncodeType type)
        {
            BarcodeType = type ?? EncodeTypes.Pdf417;
        }

        public BaseEncodeType BarcodeType { get; }

        public string CodeText { get; set; }

        public BaseGenerationParameters Parameters { get; } = new BaseGenerationParameters();

        /// <summary>
        /// Encodes CodeText and writes the symbol as a black-on-white PNG; the module size grows with
        /// Resolution (96 dpi gives 2 pixels a module).
        /// </summary>
        public void Save(Stream stream, BarCodeImageFormat format)
        {
            var scale = Math.Max(1, (int)Math.Round(Parameters.Resolution / 48f));
            // PureBarcode leaves out the human-readable line, and CodeTextParameters.Location is
            // never read. So no code text is drawn, even at its default of Below, whereas
            // Aspose.BarCode prints the code text below linear symbols by default.
            var options = new ZXing.Common.EncodingOptions { Margin = 2, PureBarcode = true };
            if (BarcodeType.Format == BarcodeFormat.PDF_417 && Parameters.Barcode.Pdf417.Columns > 0)
            {
                var columns = Parameters.Barcode.Pdf417.Columns;
                options = new PDF417EncodingOptions
                {
                    Margin = 2,
                    PureBarcode = true,
                    Dimensions = new Dimensions(columns, columns, 3, 90)
                };
            }

            // Parameters.Barcode.IsChecksumEnabled is never read, so the checksum setting has no
            // effect in this stub. ZXing's own handling of check digits for each symbology applies
            // instead.
            var matrix = new MultiFormatWriter().encode(CodeText ?? string.Empty, BarcodeType.Format, 0, 0, options.Hints);
            var width = matrix.Width * scale;
            var height = matrix.Height * scale;
            var rows = new byte[height * (width + 1)];
            for (var y = 0; y < height; y++)
            {
                var row = y * (width + 1);
                rows[row] = 0; // filter: none
                for (var x = 0; x < width; x++)
                {
                    rows[row + 1 + x] = matrix[x / scale, y / scale] ? (byte)0 : (byte)255;
                }
            }

            PngWriter.WriteGrey(stream, width, height, rows);
        }
    }

    /// <summary>
    /// Writes an 8-bit greyscale PNG from filtered scanlines.
    /// </summary>
    internal static class PngWriter
    {
        private static readonly uint[] CrcTable = BuildCrcTable();

        public static void WriteGrey(Stream stream, int width, int height, byte[] scanlines)
        {
            stream.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new List<byte>();
            header.AddRange(BigEndian(width));
            header.AddRange(BigEndian(height));
            header.AddRange(new byte[] { 8, 0, 0, 0, 0 });
            WriteChunk(stream, "IHDR", header.ToArray());

            using (var compressed = new MemoryStream())
            {
                using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal, leaveOpen: true))
                {
                    zlib.Write(scanlines, 0, scanlines.Length);
                }

                WriteChunk(stream, "IDAT", compressed.ToArray());
            }

            WriteChunk(stream, "IEND", Array.Empty<byte>());
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            stream.Write(BigEndian(data.Length));
            var typeAndData = new byte[4 + data.Length];
            for (var i = 0; i < 4; i++)
            {
                typeAndData[i] = (byte)type[i];
            }

            Array.Copy(data, 0, typeAndData, 4, data.Length);
            stream.Write(typeAndData);
            stream.Write(BigEndian((int)Crc(typeAndData)));
        }

        private static byte[] BigEndian(int value) =>
            new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };

        private static uint Crc(byte[] data)
        {
            var crc = 0xFFFFFFFFu;
            foreach (var b in data)
            {
                crc = CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }

            return crc ^ 0xFFFFFFFFu;
        }

        private static uint[] BuildCrcTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                var c = n;
                for (var k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }

                table[n] = c;
            }

            return table;
        }
    }
}
