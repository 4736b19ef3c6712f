// Missing from the shipped part: written for the build from its callers. The stream filters:
// decoding a stream's content through its /Filter chain (FlateDecode, LZWDecode with their
// predictors, ASCIIHexDecode, ASCII85Decode, RunLengthDecode; for image samples DCTDecode
// through the library's JPEG decoder, CCITTFaxDecode through CcittEncoder.Decode and JBIG2Decode
// through the library's JBIG2 reader; JPX data pass through), Flate encoding for writing, and the PNG row filters used when
// PNG images are imported.
using System;
using System.IO;
using System.IO.Compression;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Core.Filters
{
    /// <summary>
    /// Every method is static and no state is kept between calls; each decoding step here hands the
    /// next one a new stream rewound to position 0, and the loops in DecodeStream and DecodeImage
    /// feed each step's result into the next.
    /// </summary>
    internal static class Filter
    {
        /// <summary>Collects the stream's filters and their parameters (one entry each, null for none).</summary>
        internal static void CollectFilters(PdfCosStream stream, PdfCosArray filters, PdfCosArray decodeParms)
        {
            // The ?? fallbacks make /Filter win over the abbreviated /F when both are present, and
            // likewise /DecodeParms over /DP.
            PdfCosObject filter = stream[PdfNames.Filter] ?? stream[PdfNames.F];
            PdfCosObject parms = stream[PdfNames.DecodeParms] ?? stream[PdfNames.DP];
            // When the filter entry is neither a name nor an array, for example when it is absent,
            // nothing is added to either array.
            if (filter is PdfCosName name)
            {
                filters.Add(name);
                // Parameters that are not a dictionary, such as an array or nothing at all, become
                // PdfCosNull.Instance, so filters and decodeParms always grow by the same count.
                decodeParms.Add(parms is PdfCosDictionary ? parms : PdfCosNull.Instance);
            }
            else if (filter is PdfCosArray array)
            {
                // When /DecodeParms is a single dictionary while /Filter is an array, parmsArray
                // is null and every filter, even the first, gets PdfCosNull.
                var parmsArray = parms as PdfCosArray;
                for (int i = 0; i < array.Length; i++)
                {
                    filters.Add(array[i]);
                    // A parameter array shorter than the filter array pads with PdfCosNull; e.g.
                    // filters [/A85 /Fl] with parms [dict] give decodeParms [dict, PdfCosNull].
                    PdfCosObject p = parmsArray != null && i < parmsArray.Length ? parmsArray[i] : null;
                    decodeParms.Add(p is PdfCosDictionary ? p : PdfCosNull.Instance);
                }
            }
        }

        /// <summary>Decodes the content through the filter chain.</summary>
        internal static PdfStream DecodeStream(PdfStream input, PdfCosArray filters, PdfCosArray decodeParms, bool deferred)
        {
            Stream current = input;
            // Filters are applied in array order: the first decodes the raw data and each later
            // one reads the previous result.
            for (int i = 0; i < filters.Length; i++)
            {
                // An entry that is not a name becomes the empty string, which Decode's default
                // case passes through unchanged.
                string name = (filters[i] as PdfCosName)?.Value ?? "";
                // A PdfCosNull slot or a missing slot becomes null here, which LzwFilter replaces
                // with an empty dictionary and ApplyPredictor treats as no predictor.
                var parms = i < decodeParms.Length ? decodeParms[i] as PdfCosDictionary : null;
                current = Decode(current, name, parms);
            }
            // The decoders here return PdfBlockStream, which is a PdfStream, so they come back as
            // is; with no filters the input itself is returned at its current position, and only
            // another stream type is wrapped and rewound.
            if (current is PdfStream pdfStream)
                return pdfStream;
            var result = new PdfBlockStream(current);
            result.Position = 0;
            return result;
        }

        /// <summary>Decodes and returns the image data (CCITT fax and JBIG2 data too, and JPEG when decodeJpeg; JPX is left to the image decoders).</summary>
        internal static PdfImageStream DecodeImage(PdfStream input, PdfCosArray filters, PdfCosArray decodeParms, bool decodeJpeg,
            bool deferred, bool ignoreMask, int rowLength, ref int width, ref int height)
        {
            // Inline image data is first cut out of the content stream; with no filters its exact
            // size is rowLength times height, computed as a long (e.g. 300 by 200 gives 60000
            // bytes), and with filters -1 makes InlineImageData scan for the EI marker.
            Stream current = deferred ? InlineImageData(input, filters.Length == 0 ? (long)rowLength * height : -1) : input;
            for (int i = 0; i < filters.Length; i++)
            {
                string name = (filters[i] as PdfCosName)?.Value ?? "";
                var parms = i < decodeParms.Length ? decodeParms[i] as PdfCosDictionary : null;
                // /DCT and /CCF are the inline-image abbreviations; when decodeJpeg is false the
                // DCT data falls through to Decode, whose default case passes it on still encoded.
                if (decodeJpeg && (name == "/DCTDecode" || name == "/DCT"))
                    current = DctDecode(current, height);
                else if (name == "/CCITTFaxDecode" || name == "/CCF")
                    current = CcittEncoder.Decode(current, parms, height);
                else if (name == "/JBIG2Decode")
                    current = new Mivoza.Pdf.NETStandard.AspectInvoker(parms).Decode(current);
                else
                    current = Decode(current, name, parms);
            }
            // Only a stream that is not a PdfStream, such as the MemoryStream from InlineImageData
            // when no filter ran, is wrapped here.
            PdfStream decoded = current as PdfStream ?? new PdfBlockStream(current);
            decoded.Position = 0;
            // Math.Max keeps both sizes at least 1, so a zero or negative rowLength or height
            // still builds a PdfImageStream; e.g. a height of 0 gives 1 row.
            int stride = Math.Max(rowLength, 1);
            int rows = Math.Max(height, 1);
            var image = new PdfImageStream(stride, rows);
            byte[] buffer = new byte[81920];
            int n;
            // The copy runs until Read returns 0, so every decoded byte is passed to image.Write
            // whatever stride times rows comes to.
            while ((n = decoded.Read(buffer, 0, buffer.Length)) > 0)
                image.Write(buffer, 0, n);
            image.Position = 0;
            return image;
        }

        /// <summary>
        /// Takes an inline image's data out of the content stream, which is left at the end of the data:
        /// unfiltered data is its exact size, filtered data runs up to the white space before "EI".
        /// </summary>
        private static Stream InlineImageData(Stream content, long size)
        {
            var data = new MemoryStream();
            // Only an unfiltered image with a positive size takes this branch; a size of 0
            // (rowLength or height 0) falls to the scan below, like filtered data.
            if (size > 0)
            {
                byte[] buffer = new byte[size];
                int read = 0, n;
                // The loop is needed because Read may return fewer bytes than asked for; when the
                // content ends early, only the bytes actually read are kept.
                while (read < size && (n = content.Read(buffer, read, (int)(size - read))) > 0)
                    read += n;
                data.Write(buffer, 0, read);
            }
            else
            {
                // The rest of the content is copied out to search it for the end marker, so
                // content must be seekable, since its position is saved here and set again below.
                long start = content.Position;
                var bytes = new MemoryStream();
                content.CopyTo(bytes);
                byte[] b = bytes.ToArray();
                // If no marker is found, end stays at b.Length and all the remaining content is
                // taken as image data.
                int end = b.Length;
                for (int i = 0; i + 2 < b.Length; i++)
                {
                    // The marker is white space, then E and I, then the end of the data, more
                    // white space or Q; e.g. in the bytes 41 0A 45 49 20 it matches at i = 1, so
                    // the image data is the single byte 41.
                    if (IsWhiteSpace(b[i]) && b[i + 1] == (byte)'E' && b[i + 2] == (byte)'I' && (i + 3 == b.Length || IsWhiteSpace(b[i + 3]) || b[i + 3] == (byte)'Q'))
                    {
                        end = i;
                        break;
                    }
                }
                data.Write(b, 0, end);
                // Moves the content to just past the image data, leaving it at the white space
                // before EI so that parsing resumes there.
                content.Position = start + end;
            }
            data.Position = 0;
            return data;
        }

        /// <summary>
        /// The six PDF white-space bytes: space, line feed, carriage return, tab, form feed and
        /// NUL.
        /// </summary>
        private static bool IsWhiteSpace(byte b) => b == 32 || b == 10 || b == 13 || b == 9 || b == 12 || b == 0;

        /// <summary>Decodes baseline/progressive JPEG data with the library's JPEG decoder (samples as stored, one byte per component).</summary>
        private static Stream DctDecode(Stream input, int height)
        {
            // The decoder gets a dictionary that holds only /Height, and only when the height is
            // positive.
            var imageDictionary = new PdfCosDictionary();
            if (height > 0)
                imageDictionary[PdfNames.Height] = new PdfCosNumber(height);
            PdfStream output = new Mivoza.Pdf.NETStandard.ToolboxService(imageDictionary).Decode(input, false, false);
            output.Position = 0;
            return output;
        }

        private static Stream Decode(Stream input, string name, PdfCosDictionary parms)
        {
            // Full names and their inline abbreviations map to the same decoder; names are matched
            // with their leading slash.
            switch (name)
            {
                case "/FlateDecode":
                case "/Fl":
                    // The predictor is undone after inflating, on the decompressed bytes.
                    return ApplyPredictor(Inflate(input), parms);
                case "/LZWDecode":
                case "/LZW":
                {
                    // A null parms becomes an empty dictionary for LzwFilter but stays null for
                    // ApplyPredictor, which then returns the data unchanged.
                    var lzw = new LzwFilter(parms ?? new PdfCosDictionary());
                    var output = new PdfBlockStream();
                    lzw.Decode(input, output);
                    output.Position = 0;
                    return ApplyPredictor(output, parms);
                }
                case "/ASCIIHexDecode":
                case "/AHx":
                    return AsciiHexDecode(input);
                case "/ASCII85Decode":
                case "/A85":
                    return Ascii85Decode(input);
                case "/RunLengthDecode":
                case "/RL":
                    return RunLengthDecode(input);
                default:
                    // DCTDecode, JPXDecode, CCITTFaxDecode, JBIG2Decode and Crypt: the data goes on
                    // as it is.
                    return input;
            }
        }

        /// <summary>Inflates zlib data; a damaged tail ends the data instead of failing the read.</summary>
        private static PdfBlockStream Inflate(Stream input)
        {
            var output = new PdfBlockStream();
            var raw = new MemoryStream();
            input.CopyTo(raw);
            raw.Position = 0;
            // The first byte is read and the stream rewound, so the decompressor chosen from it
            // still sees the whole data.
            int b0 = raw.Length > 0 ? raw.ReadByte() : -1;
            raw.Position = 0;
            // Some writers omit the zlib header; those streams are raw deflate.
            bool zlib = b0 >= 0 && (b0 & 0x0F) == 8;
            // An InvalidDataException from corrupt data is swallowed: bytes already inflated stay
            // in output and the rest is dropped, so a damaged stream gives a shorter result rather
            // than an error.
            try
            {
                // zlib is true when the low nibble of the first byte is 8, the deflate method of a
                // zlib header; e.g. 0x78 & 0x0F = 8 picks ZLibStream, and empty input leaves b0 at
                // -1 and picks DeflateStream.
                using (Stream z = zlib ? new ZLibStream(raw, CompressionMode.Decompress) : new DeflateStream(raw, CompressionMode.Decompress))
                {
                    byte[] buffer = new byte[81920];
                    int n;
                    while ((n = z.Read(buffer, 0, buffer.Length)) > 0)
                        output.Write(buffer, 0, n);
                }
            }
            catch (InvalidDataException)
            {
            }
            output.Position = 0;
            return output;
        }

        /// <summary>
        /// EnableBookmark and IncreaseQueue are Inflate under other names and share its handling of
        /// a damaged tail.
        /// </summary>
        internal static PdfBlockStream EnableBookmark(Stream input) => Inflate(input);

        internal static PdfBlockStream IncreaseQueue(Stream input) => Inflate(input);

        /// <summary>Flate-encodes the input from its start (the writers call it right after writing the content).</summary>
        internal static PdfStream DisconnectDomain(Stream input)
        {
            // Only seekable input is rewound; a non-seekable stream is encoded from wherever it
            // stands.
            if (input.CanSeek)
                input.Position = 0;
            var output = new PdfBlockStream();
            FlateEncode(input, output);
            output.Position = 0;
            return output;
        }

        /// <summary>
        /// RemoveFunction and the one-argument FlateEncode both rewind and then call
        /// DisconnectDomain, which rewinds again, so all three give the same output.
        /// </summary>
        internal static PdfStream RemoveFunction(Stream input)
        {
            if (input.CanSeek)
                input.Position = 0;
            return DisconnectDomain(input);
        }

        internal static PdfStream FlateEncode(Stream input)
        {
            if (input.CanSeek)
                input.Position = 0;
            return DisconnectDomain(input);
        }

        /// <summary>Flate-encodes the input into the output and returns the number of bytes written.</summary>
        internal static int FlateEncode(Stream input, Stream output)
        {
            long start = output.CanSeek ? output.Position : 0;
            var counter = new MemoryStream();
            // The using block must end before counter is read, since disposing the ZLibStream
            // writes the final deflate block and the checksum; the true argument keeps counter
            // open for the copy.
            using (var z = new ZLibStream(counter, CompressionLevel.Optimal, true))
                input.CopyTo(z);
            counter.Position = 0;
            counter.CopyTo(output);
            // The returned count is the full compressed length, taken from counter rather than
            // from output.
            return (int)counter.Length;
        }

        /// <summary>Reverses the PNG (10..15) or TIFF (2) predictor of /DecodeParms.</summary>
        private static Stream ApplyPredictor(PdfBlockStream data, PdfCosDictionary parms)
        {
            if (parms == null)
                return data;
            // A missing /Predictor, or any value below 2, means no predictor; 2 selects TIFF, and
            // every other value, 10 to 15 but also 3 to 9, goes to PngPredictor, which expects a
            // type byte on each row.
            int predictor = parms.GetIntValOrDefault(PdfNames.Predictor, 1);
            if (predictor < 2)
                return data;
            // The defaults are 1 colour, 8 bits per component and 1 column.
            int colors = parms.GetIntValOrDefault(PdfNames.Colors, 1);
            int bits = parms.GetIntValOrDefault(PdfNames.BitsPerComponent, 8);
            int columns = parms.GetIntValOrDefault(PdfNames.Columns, 1);
            var output = new PdfBlockStream();
            if (predictor == 2)
                TiffPredictor(data, colors, bits, columns, output);
            else
                PngPredictor(data, colors, bits, columns, output);
            output.Position = 0;
            return output;
        }

        /// <summary>
        /// Unlike ApplyPredictor, it ignores /Predictor and always reads PNG rows, and parms must
        /// not be null because its getters are called on it directly.
        /// </summary>
        internal static void ApplyPngPredictor(Stream input, PdfCosDictionary parms, Stream output)
        {
            int colors = parms.GetIntValOrDefault(PdfNames.Colors, 1);
            int bits = parms.GetIntValOrDefault(PdfNames.BitsPerComponent, 8);
            int columns = parms.GetIntValOrDefault(PdfNames.Columns, 1);
            PngPredictor(input, colors, bits, columns, output);
        }

        /// <summary>
        /// A second name for ApplyPngPredictor.
        /// </summary>
        internal static void OpenMemory(Stream input, PdfCosDictionary parms, Stream output) => ApplyPngPredictor(input, parms, output);

        /// <summary>Interlaced (Adam7) PNG data; the pixel rows are rebuilt in order.</summary>
        internal static PdfBlockStream DecodeInterlacedPng(Stream input, int width, int height, int bytesPerPixel, Stream output)
        {
            // Returns output cast to PdfBlockStream, so a caller passing any other Stream gets
            // null back even though the pixels were written into it.
            DeinterlaceAdam7(input, width, height, bytesPerPixel, output);
            return output as PdfBlockStream;
        }

        internal static void DeinterlaceAdam7(Stream input, int width, int height, int bytesPerPixel, Stream output)
        {
            // These are the Adam7 pass origins and steps; e.g. the first pass takes every eighth
            // pixel of every eighth row from (0,0), and the last takes every pixel of the odd
            // rows.
            int[] startX = { 0, 4, 0, 2, 0, 1, 0 }, startY = { 0, 0, 4, 0, 2, 0, 1 };
            int[] stepX = { 8, 8, 4, 4, 2, 2, 1 }, stepY = { 8, 8, 8, 4, 4, 2, 2 };
            // Pixels that no decoded pass row covers stay zero in this buffer.
            var image = new byte[width * height * bytesPerPixel];
            for (int pass = 0; pass < 7; pass++)
            {
                // This is a ceiling division over the pixels the pass can reach; e.g. width 10
                // gives (10 - 0 + 7) / 8 = 2 columns in the first pass (x 0 and 8) and (10 - 4 +
                // 7) / 8 = 1 in the second (x 4), while width 1 gives 0 in the second, which is
                // skipped.
                int passWidth = (width - startX[pass] + stepX[pass] - 1) / stepX[pass];
                int passHeight = (height - startY[pass] + stepY[pass] - 1) / stepY[pass];
                if (passWidth <= 0 || passHeight <= 0)
                    continue;
                var rows = new MemoryStream();
                // Each pass reads exactly passHeight filtered rows from the shared input, leaving
                // it at the start of the next pass, and starts from an all-zero previous row
                // because PngRows allocates a new one on each call.
                PngRows(input, bytesPerPixel, passWidth * bytesPerPixel, passHeight, rows);
                byte[] pixels = rows.ToArray();
                for (int y = 0; y < passHeight; y++)
                    for (int x = 0; x < passWidth; x++)
                    {
                        int src = (y * passWidth + x) * bytesPerPixel;
                        int dst = ((startY[pass] + y * stepY[pass]) * width + startX[pass] + x * stepX[pass]) * bytesPerPixel;
                        // A truncated pass leaves its missing pixels out instead of reading past
                        // the decoded array.
                        if (src + bytesPerPixel <= pixels.Length)
                            Array.Copy(pixels, src, image, dst, bytesPerPixel);
                    }
            }
            output.Write(image, 0, image.Length);
        }

        private static void PngPredictor(Stream input, int colors, int bits, int columns, Stream output)
        {
            // e.g. RGB at 8 bits gives 3 bytes per pixel; gray at 1 bit with 10 columns gives
            // Math.Max(1, 8 / 8) = 1 byte per pixel and (10 + 7) / 8 = 2 bytes per row.
            int bytesPerPixel = Math.Max(1, (colors * bits + 7) / 8);
            int rowLength = (columns * colors * bits + 7) / 8;
            // int.MaxValue lets the rows run until the input ends.
            PngRows(input, bytesPerPixel, rowLength, int.MaxValue, output);
        }

        private static void PngRows(Stream input, int bytesPerPixel, int rowLength, int maxRows, Stream output)
        {
            // previous starts all zero, so the first row sees 0 for its up and up-left neighbours.
            byte[] previous = new byte[rowLength];
            byte[] row = new byte[rowLength];
            for (int r = 0; r < maxRows; r++)
            {
                // Each row is one filter-type byte followed by rowLength data bytes; reaching the
                // end of input at a type byte ends decoding.
                int type = input.ReadByte();
                if (type < 0)
                    break;
                int read = 0;
                while (read < rowLength)
                {
                    int n = input.Read(row, read, rowLength - read);
                    if (n <= 0)
                        break;
                    read += n;
                }
                // A row cut short by the end of input is still unfiltered, but only its first read
                // bytes are written.
                if (read == 0)
                    break;
                // Types 1 to 4 are PNG Sub, Up, Average and Paeth, and type 0 or any unknown type
                // leaves the bytes as they are; left uses the already-decoded byte one pixel
                // earlier, since the row is rewritten in place from left to right, and e.g.
                // Average with left 100 and up 51 adds 151 >> 1 = 75.
                for (int i = 0; i < rowLength; i++)
                {
                    int left = i >= bytesPerPixel ? row[i - bytesPerPixel] : 0;
                    int up = previous[i];
                    int upLeft = i >= bytesPerPixel ? previous[i - bytesPerPixel] : 0;
                    switch (type)
                    {
                        case 1: row[i] = (byte)(row[i] + left); break;
                        case 2: row[i] = (byte)(row[i] + up); break;
                        case 3: row[i] = (byte)(row[i] + ((left + up) >> 1)); break;
                        case 4:
                            int p = left + up - upLeft;
                            int pa = Math.Abs(p - left), pb = Math.Abs(p - up), pc = Math.Abs(p - upLeft);
                            // Ties prefer left, then up; e.g. left 10, up 20 and up-left 5 give p
                            // 25, pa 15, pb 5 and pc 20, so up is added.
                            row[i] = (byte)(row[i] + (pa <= pb && pa <= pc ? left : pb <= pc ? up : upLeft));
                            break;
                    }
                }
                output.Write(row, 0, read);
                // Swapping the buffers makes the row just decoded the next row's previous without
                // copying.
                var swap = previous;
                previous = row;
                row = swap;
            }
        }

        private static void TiffPredictor(Stream input, int colors, int bits, int columns, Stream output)
        {
            // Only 8-bit samples have the predictor undone; any other depth is copied unchanged.
            if (bits != 8)
            {
                input.CopyTo(output);
                return;
            }
            int rowLength = columns * colors;
            byte[] row = new byte[rowLength];
            int read;
            while ((read = input.Read(row, 0, rowLength)) > 0)
            {
                // Each byte adds the byte of the same component one pixel to its left; e.g. with
                // colors 3, the row 10 20 30 1 2 3 becomes 10 20 30 11 22 33.
                for (int i = colors; i < read; i++)
                    row[i] = (byte)(row[i] + row[i - colors]);
                output.Write(row, 0, read);
            }
        }

        private static PdfBlockStream AsciiHexDecode(Stream input)
        {
            var output = new PdfBlockStream();
            int high = -1;
            int c;
            // A > ends the data, and any byte that is not a hex digit, white space included, is
            // skipped.
            while ((c = input.ReadByte()) >= 0 && c != '>')
            {
                int v = c >= '0' && c <= '9' ? c - '0' : c >= 'a' && c <= 'f' ? c - 'a' + 10 : c >= 'A' && c <= 'F' ? c - 'A' + 10 : -1;
                if (v < 0)
                    continue;
                if (high < 0)
                    high = v;
                else
                {
                    output.WriteByte((byte)(high * 16 + v));
                    high = -1;
                }
            }
            // An odd final digit is padded with 0; e.g. the input A> gives the byte 0xA0.
            if (high >= 0)
                output.WriteByte((byte)(high * 16));
            output.Position = 0;
            return output;
        }

        private static PdfBlockStream Ascii85Decode(Stream input)
        {
            var output = new PdfBlockStream();
            var group = new int[5];
            int count = 0;
            int c;
            while ((c = input.ReadByte()) >= 0)
            {
                // A ~ starts the ~> end marker, so reading stops there.
                if (c == '~')
                    break;
                // z stands for four zero bytes only between groups; inside a group it is above u
                // and so is skipped by the range check below.
                if (c == 'z' && count == 0)
                {
                    output.Write(new byte[4], 0, 4);
                    continue;
                }
                // Characters outside ! to u, white space among them, are skipped.
                if (c < '!' || c > 'u')
                    continue;
                group[count++] = c - '!';
                if (count == 5)
                {
                    WriteGroup(output, group, 4);
                    count = 0;
                }
            }
            // A final partial group of n characters is padded with u (digit 84) and yields n - 1
            // bytes; e.g. 3 characters give 2 bytes, and a single leftover character gives none.
            if (count > 1)
            {
                for (int i = count; i < 5; i++)
                    group[i] = 84;
                WriteGroup(output, group, count - 1);
            }
            output.Position = 0;
            return output;
        }

        private static void WriteGroup(Stream output, int[] group, int bytes)
        {
            uint value = 0;
            // Builds the value from the base-85 digits, most significant first, in uint arithmetic
            // that wraps without raising an error, then writes it big-endian.
            for (int i = 0; i < 5; i++)
                value = value * 85 + (uint)group[i];
            for (int i = 0; i < bytes; i++)
                output.WriteByte((byte)(value >> (24 - 8 * i)));
        }

        private static PdfBlockStream RunLengthDecode(Stream input)
        {
            var output = new PdfBlockStream();
            int length;
            // A length byte of 128 ends the data, as does the end of the input.
            while ((length = input.ReadByte()) >= 0 && length != 128)
            {
                // A length from 0 to 127 copies the next length + 1 bytes as they are; e.g. 2
                // copies 3 bytes.
                if (length < 128)
                {
                    for (int i = 0; i <= length; i++)
                    {
                        int b = input.ReadByte();
                        if (b < 0)
                            break;
                        output.WriteByte((byte)b);
                    }
                }
                else
                {
                    // A length from 129 to 255 repeats the next byte 257 - length times; e.g. 255
                    // gives 2 copies and 129 gives 128.
                    int b = input.ReadByte();
                    if (b < 0)
                        break;
                    for (int i = 0; i < 257 - length; i++)
                        output.WriteByte((byte)b);
                }
            }
            output.Position = 0;
            return output;
        }
    }
}
