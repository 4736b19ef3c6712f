/*
 * Writes a PNG file made of the signature, an IHDR chunk, an optional PLTE chunk, one IDAT chunk
 * and an empty IEND chunk. Pixel rows come either from the PdfStream given to the first
 * constructor or from an IImageDataProvider. CreateHeader infers the color type from the palette,
 * the color space and the total raw data length. The IDAT payload is a zlib stream built by hand:
 * a fixed two-byte header, raw deflate output from DeflateStream written row by row, and an
 * Adler-32 trailer. The IDAT length is patched in afterwards, so the output stream must support
 * seeking.
 */
using System.ComponentModel;
using System.IO;
using System.IO.Compression;

using Mivoza.Pdf.NETStandard;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Content;

namespace Mivoza.Pdf.Imaging.Png
{
    /// <summary>
    /// Encodes an image using PNG format.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public partial class PngEncoder : Mivoza.Pdf.Imaging.ImageEncoder
    {
        /// <summary>
        /// Total raw image bytes, taken from the input stream or passed by the caller. CreateHeader
        /// compares it with width × height to pick a color type.
        /// </summary>
        long dataLength;
        private static byte[] signature = new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 };
        /// <summary>
        /// Raw PLTE payload, set through ConnectDatabase. When it is present, the image is written
        /// as indexed (color type 3) with one sample per pixel.
        /// </summary>
        byte[] plteChunk;
        PdfColorSpaceType colorSpaceType;

        /// <summary>
        /// Initializes a new instance of the PngEncoder class.
        /// </summary>
        /// <param name="width">Width of the image in pixels.</param>
        /// <param name="height">Height of the image in pixels.</param>
        /// <param name="input">Stream that contains image data.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public PngEncoder(int width, int height, PdfStream input)
            : base(width, height, input)
        {
            bitsPerComponent = 8;
            dataLength = input.Length;
        }
        
        /// <summary>
        /// Initializes a new instance of the PngEncoder class.
        /// </summary>
        /// <param name="width">Width of the image in pixels.</param>
        /// <param name="height">Height of the image in pixels.</param>
        /// <param name="imageDataProvider">Interface for reading raw image data.</param>
        /// <param name="imageDataLength">Length in bytes of raw image data.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public PngEncoder(int width, int height, IImageDataProvider imageDataProvider, long imageDataLength)
            : base(width, height, imageDataProvider)
        {
            bitsPerComponent = 8;
            dataLength = imageDataLength;
        }

        internal byte[] ConnectDatabase
        {
            get
            {
                return plteChunk;
            }
            set
            {
                plteChunk = value;
            }
        }

        /// <summary>
        /// Specifies color space type.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public PdfColorSpaceType ColorSpaceType
        {
            get
            {
                return colorSpaceType;
            }
            set
            {
                colorSpaceType = value;
            }
        }

        /// <summary>
        /// Encodes an image.
        /// </summary>
        /// <param name="outputStream">Stream where encoded image is written.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Encode(Stream outputStream)
        {
            outputStream.Write(signature, 0, signature.Length);

            int samples = 1;
            // CreateHeader also sets samples, which WriteImageData needs to size each row.
            byte[] ihdrChunk = CreateHeader(ref samples);
            WriteChunk(outputStream, "IHDR", ihdrChunk);

            if (plteChunk != null)
            {
                WriteChunk(outputStream, "PLTE", plteChunk);
            }

            WriteImageData(outputStream, samples);

            WriteChunk(outputStream, "IEND", null);
        }

        /// <summary>
        /// Writes one chunk: the big-endian data length, the four type bytes and the data. It then
        /// writes the four-byte value PcitureInfo yields after being fed the type bytes and the
        /// data, which is the span a PNG chunk CRC covers. Null data writes a zero-length chunk, as
        /// IEND uses.
        /// </summary>
        void WriteChunk(Stream output, string type, byte[] data)
        {
            int length = data != null ? data.Length : 0;

            output.WriteByte((byte)(length >> 24 & 255));
            output.WriteByte((byte)(length >> 16 & 255));
            output.WriteByte((byte)(length >> 8 & 255));
            output.WriteByte((byte)(length & 255));

            byte[] chunkType = BitmapManager.Instance.Encode(type);
            output.Write(chunkType, 0, chunkType.Length);

            if (data != null)
            {
                output.Write(data, 0, data.Length);
            }

            PcitureInfo pi = new PcitureInfo();
            pi.OpenMemory(chunkType, 0, chunkType.Length);

            if (data != null)
            {
                pi.OpenMemory(data, 0, data.Length);
            }

            int finalCrc = pi.DeployDatabase;
            output.WriteByte((byte)(finalCrc >> 24 & 255));
            output.WriteByte((byte)(finalCrc >> 16 & 255));
            output.WriteByte((byte)(finalCrc >> 8 & 255));
            output.WriteByte((byte)(finalCrc & 255));
        }

        void WriteImageData(Stream output, int samples)
        {
            byte[] lengthPlaceholder = new byte[65536];
            PcitureInfo computeCrc = new PcitureInfo();

            // The IDAT length is unknown until compression ends. Four zero bytes reserve its
            // place, and the position is kept for the patch at the end.
            long chunkLengthPos = output.Position;
            output.Write(lengthPlaceholder, 0, 4);

            long dataLength = 0;

            byte[] IDAT = new byte[] { 0x49, 0x44, 0x41, 0x54 };
            output.Write(IDAT, 0, IDAT.Length);

            computeCrc.OpenMemory(IDAT, 0, IDAT.Length);

            // 0x78 0x9C is the common zlib header for deflate with a 32 KiB window. DeflateStream
            // emits raw deflate data without it.
            byte[] zlibHeader = new byte[] { 0x78, 0x9c };
            output.Write(zlibHeader, 0, zlibHeader.Length);

            computeCrc.OpenMemory(zlibHeader, 0, zlibHeader.Length);

            // Adler-32 state over the uncompressed bytes: sum1 starts at 1 and sum2 at 0, both
            // kept modulo 65521.
            uint adler32sum1 = 1, adler32sum2 = 0;

            // Bytes per row without the filter byte. For example, width 100 with 3 samples at 8
            // bits gives (2400 + 7) / 8 = 300, so buffer1 is 301 bytes, with index 0 left at 0 as
            // filter type None.
            int compressedLineBytes = (width * samples * bitsPerComponent + 7) / 8;

            byte[] buffer1 = new byte[compressedLineBytes + 1];
            // Each row's compressed output lands in this fixed buffer before being copied out. Its
            // size is eight times the row length but never below 4,194,304 bytes; width 100 RGB
            // gives 2400, so the minimum applies.
            int finalLength = compressedLineBytes * 8;

            if (finalLength < 4194304)
            {
                finalLength = 4194304;
            }

            byte[] finalBuffer = new byte[finalLength];
            MemoryStream finalStream = new MemoryStream(finalBuffer);

            if (imageDataProvider != null)
            {
                dataLength = WriteProviderLines(output, buffer1, finalBuffer, finalStream, computeCrc, ref adler32sum1, ref adler32sum2);
            }
            else
            {
                dataLength = WriteStreamLines(output, buffer1, finalBuffer, finalStream, computeCrc, ref adler32sum1, ref adler32sum2);
            }

            dataLength += 2;

            // Each row's output was already copied out and the position reset. After the helpers
            // dispose their DeflateStream, finalStream therefore holds only the final flushed
            // deflate bytes. The Adler-32 trailer follows them, big-endian with sum2 first.
            long pos = finalStream.Position;
            finalBuffer[pos++] = (byte)(adler32sum2 >> 8);
            finalBuffer[pos++] = (byte)(adler32sum2);
            finalBuffer[pos++] = (byte)(adler32sum1 >> 8);
            finalBuffer[pos++] = (byte)(adler32sum1);

            output.Write(finalBuffer, 0, (int)pos);
            // pos now covers the final deflate bytes plus the four trailer bytes, completing the
            // length that started with the two header bytes.
            dataLength += pos;

            computeCrc.OpenMemory(finalBuffer, 0, (int)pos);

            int finalCrc = computeCrc.DeployDatabase;
            output.WriteByte((byte)(finalCrc >> 24 & 255));
            output.WriteByte((byte)(finalCrc >> 16 & 255));
            output.WriteByte((byte)(finalCrc >> 8 & 255));
            output.WriteByte((byte)(finalCrc & 255));

            // Seeks back to the reserved length field and writes the real IDAT data length. It
            // then restores the end position so that IEND follows the CRC.
            pos = output.Position;
            output.Position = chunkLengthPos;
            output.WriteByte((byte)(dataLength >> 24 & 255));
            output.WriteByte((byte)(dataLength >> 16 & 255));
            output.WriteByte((byte)(dataLength >> 8 & 255));
            output.WriteByte((byte)(dataLength & 255));
            output.Position = pos;
        }

        /// <summary>
        /// Reads each row into line from index 1, keeping the filter byte at 0, and deflates it
        /// with leaveOpen so compressedStream survives the dispose. After each row, whatever
        /// DeflateStream has emitted is copied to output, counted and fed to the checksum, and the
        /// memory stream is rewound so every row reuses one buffer. The Adler-32 sums cover the
        /// whole row, including the filter byte. The returned count excludes the tail flushed at
        /// dispose.
        /// </summary>
        long WriteStreamLines(Stream output, byte[] line, byte[] compressed, MemoryStream compressedStream, PcitureInfo crc, ref uint adlerSum1, ref uint adlerSum2)
        {
            long dataLength = 0;

            using (DeflateStream finalDeflateStream = new DeflateStream(compressedStream, CompressionMode.Compress, true))
            {
                for (int y = 0; y < height; y++)
                {
                    input.Read(line, 1, line.Length - 1);

                    finalDeflateStream.Write(line, 0, line.Length);
                    output.Write(compressed, 0, (int)compressedStream.Position);

                    dataLength += compressedStream.Position;

                    crc.OpenMemory(compressed, 0, (int)compressedStream.Position);
                    compressedStream.Position = 0;

                    for (int i = 0; i < line.Length; ++i)
                    {
                        adlerSum1 = (adlerSum1 + line[i]) % 65521;
                        adlerSum2 = (adlerSum2 + adlerSum1) % 65521;
                    }
                }
            }

            return dataLength;
        }

        /// <summary>
        /// Same as WriteStreamLines, except that row y comes from imageDataProvider through
        /// ReadProcessedImageLine, filled from offset 1 so that line[0] stays 0.
        /// </summary>
        long WriteProviderLines(Stream output, byte[] line, byte[] compressed, MemoryStream compressedStream, PcitureInfo crc, ref uint adlerSum1, ref uint adlerSum2)
        {
            long dataLength = 0;

            using (DeflateStream finalDeflateStream = new DeflateStream(compressedStream, CompressionMode.Compress, true))
            {
                for (int y = 0; y < height; y++)
                {
                    imageDataProvider.ReadProcessedImageLine(y, line, 1, line.Length);

                    finalDeflateStream.Write(line, 0, line.Length);
                    output.Write(compressed, 0, (int)compressedStream.Position);

                    dataLength += compressedStream.Position;

                    crc.OpenMemory(compressed, 0, (int)compressedStream.Position);
                    compressedStream.Position = 0;

                    for (int i = 0; i < line.Length; ++i)
                    {
                        adlerSum1 = (adlerSum1 + line[i]) % 65521;
                        adlerSum2 = (adlerSum2 + adlerSum1) % 65521;
                    }
                }
            }

            return dataLength;
        }

        /// <summary>
        /// Picks the color type and samples per pixel in priority order. A palette gives type 3.
        /// Gray space, exactly one byte per pixel, or 1-bit depth give type 0. Four bytes per pixel
        /// give type 6 (RGBA), and anything else gives type 2 (RGB). For example, a 10×10 image
        /// with 400 data bytes, no palette and a non-gray space gives type 6 with 4 samples; with
        /// 100 bytes it gives type 0.
        /// </summary>
        byte[] CreateHeader(ref int samples)
        {
            samples = 1;
            byte type = 0;

            if (plteChunk != null)
            {
                type = 3;
                samples = 1;
            }
            else if (colorSpaceType == PdfColorSpaceType.Gray || dataLength == width * height || bitsPerComponent == 1)
            {
                type = 0;
                samples = 1;
            }
            else if (dataLength == (long)width * (long)height * 4L)
            {
                type = 6;
                samples = 4;
            }
            else
            {
                type = 2;
                samples = 3;
            }

            // IHDR is 13 bytes: width and height big-endian, then bit depth, color type, and zero
            // compression, filter and interlace methods.
            byte[] ihdrChunk = new byte[] {
			    (byte)((width >> 24) & 0xFF),
			    (byte)((width >> 16) & 0xFF),
			    (byte)((width >> 8) & 0xFF),
			    (byte)((width) & 0xFF),

			    (byte)((height >> 24) & 0xFF),
			    (byte)((height >> 16) & 0xFF),
			    (byte)((height >> 8) & 0xFF),
			    (byte)((height) & 0xFF),

                (byte)(bitsPerComponent),
			    (byte)(type),

			    0x00, // Compression method
			    0x00, // Filter method
			    0x00, // Interlace method
		    };

            return ihdrChunk;
        }
    }
}
