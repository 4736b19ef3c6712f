// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
// CCITT Group 4 fax coding of 1-bit rows (rows padded to whole bytes), and the decoding of
// CCITTFaxDecode data (Group 3 1-D/2-D and Group 4), handed on to LibTiff.NET's fax codec: the
// rows travel as the single strip of an in-memory TIFF whose photometric is WhiteIsZero (1 bits
// are black, the fax convention). The constructor's flag tells whether 1 bits are black in the
// rows given (a WhiteIsZero TIFF); otherwise 0 bits are, as in a DeviceGray image.
#pragma warning disable
using System.IO;
using BitMiracle.LibTiff.Classic;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Core.Filters
{
    partial class CcittEncoder
    {
        private readonly int width;
        private readonly int height;
        private readonly Stream input;
        private readonly bool blackIs1;

        internal CcittEncoder(int p0, int p1, dynamic p2, bool p3)
        {
            width = p0;
            height = p1;
            input = (Stream)p2;
            blackIs1 = p3;
        }

        /// <summary>Encodes the rows with CCITT Group 4 (the /K -1 of CCITTFaxDecode).</summary>
        internal global::Mivoza.Pdf.Core.PdfStream Encode()
        {
            int stride = (width + 7) / 8;
            byte[] rows = new byte[stride * height];
            int read = 0, n;
            while (read < rows.Length && (n = input.Read(rows, read, rows.Length - read)) > 0)
                read += n;
            if (!blackIs1)
                for (int i = 0; i < rows.Length; i++)
                    rows[i] = (byte)~rows[i];

            var tiffData = new MemoryStream();
            using (Tiff tiff = Tiff.ClientOpen("ccitt", "w", tiffData, new TiffStream()))
            {
                SetFields(tiff, width, height, Compression.CCITTFAX4, 0);
                for (int y = 0; y < height; y++)
                {
                    byte[] row = new byte[stride];
                    System.Buffer.BlockCopy(rows, y * stride, row, 0, stride);
                    tiff.WriteScanline(row, y);
                }
                tiff.WriteDirectory();
                tiff.Flush();
            }
            var output = new PdfBlockStream();
            using (Tiff tiff = Tiff.ClientOpen("ccitt", "r", new MemoryStream(tiffData.ToArray()), new TiffStream()))
            {
                for (int s = 0; s < tiff.NumberOfStrips(); s++)
                {
                    int size = (int)tiff.RawStripSize(s);
                    byte[] strip = new byte[size];
                    tiff.ReadRawStrip(s, strip, 0, size);
                    output.Write(strip, 0, size);
                }
            }
            output.Position = 0;
            return output;
        }

        /// <summary>Decodes CCITTFaxDecode data with its parameters into 1-bit rows (0 black unless /BlackIs1).</summary>
        internal static PdfBlockStream Decode(Stream encoded, PdfCosDictionary parms, int imageHeight)
        {
            int k = parms?.GetIntValOrDefault(PdfNames.K, 0) ?? 0;
            int columns = parms?.GetIntValOrDefault(PdfNames.Columns, 1728) ?? 1728;
            int rows = parms?.GetIntValOrDefault(PdfNames.Rows, 0) ?? 0;
            if (rows <= 0)
                rows = imageHeight;
            bool byteAlign = parms != null && parms.GetBoolean("/EncodedByteAlign", false);
            bool blackIs1 = parms != null && parms.GetBoolean("/BlackIs1", false);
            var data = new MemoryStream();
            encoded.CopyTo(data);
            if (rows <= 0 || columns <= 0)
                return new PdfBlockStream();
            int options = k > 0 ? (int)Group3Opt.ENCODING2D : 0;
            if (byteAlign && k >= 0)
                options |= (int)Group3Opt.FILLBITS;
            Compression compression = k < 0 ? Compression.CCITTFAX4 : Compression.CCITTFAX3;
            return DecodeTiffStrips((int)compression, columns, rows, rows, new System.Collections.Generic.List<byte[]> { data.ToArray() }, 1, options, !blackIs1);
        }

        /// <summary>
        /// Decodes the CCITT strips of a TIFF frame (compression 2, 3 or 4 as the TIFF names them,
        /// with its fill order) into 1-bit rows holding the samples as coded (1 for a black run), or
        /// inverted (0 for a black run).
        /// </summary>
        internal static PdfBlockStream DecodeTiffStrips(int compression, int width, int height, int rowsPerStrip, System.Collections.Generic.List<byte[]> strips, int fillOrder, int group3Options, bool invert = false)
        {
            if (rowsPerStrip <= 0 || rowsPerStrip > height)
                rowsPerStrip = height;
            var tiffData = new MemoryStream();
            using (Tiff tiff = Tiff.ClientOpen("ccitt", "w", tiffData, new TiffStream()))
            {
                SetFields(tiff, width, height, (Compression)compression, group3Options);
                tiff.SetField(TiffTag.ROWSPERSTRIP, rowsPerStrip);
                tiff.SetField(TiffTag.FILLORDER, fillOrder == 2 ? FillOrder.LSB2MSB : FillOrder.MSB2LSB);
                for (int i = 0; i < strips.Count; i++)
                    tiff.WriteRawStrip(i, strips[i], strips[i].Length);
                tiff.WriteDirectory();
                tiff.Flush();
            }
            int stride = (width + 7) / 8;
            byte[] row = new byte[stride];
            var output = new PdfBlockStream();
            using (Tiff tiff = Tiff.ClientOpen("ccitt", "r", new MemoryStream(tiffData.ToArray()), new TiffStream()))
            {
                for (int y = 0; y < height; y++)
                {
                    System.Array.Clear(row, 0, stride);
                    if (!tiff.ReadScanline(row, y))
                        break;
                    if (invert)
                        for (int i = 0; i < stride; i++)
                            row[i] = (byte)~row[i];
                    output.Write(row, 0, stride);
                }
            }
            output.Position = 0;
            return output;
        }

        private static void SetFields(Tiff tiff, int width, int height, Compression compression, int group3Options)
        {
            tiff.SetField(TiffTag.IMAGEWIDTH, width);
            tiff.SetField(TiffTag.IMAGELENGTH, height);
            tiff.SetField(TiffTag.BITSPERSAMPLE, 1);
            tiff.SetField(TiffTag.SAMPLESPERPIXEL, 1);
            tiff.SetField(TiffTag.ROWSPERSTRIP, height);
            tiff.SetField(TiffTag.COMPRESSION, compression);
            tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISWHITE);
            tiff.SetField(TiffTag.FILLORDER, FillOrder.MSB2LSB);
            tiff.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
            if (compression == Compression.CCITTFAX3)
                tiff.SetField(TiffTag.GROUP3OPTIONS, group3Options);
        }
    }
}
