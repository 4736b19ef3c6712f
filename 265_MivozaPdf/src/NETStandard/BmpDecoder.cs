/*
 * Decodes an uncompressed Windows bitmap into PDF image objects in two steps. Read parses the
 * headers and palette and copies pixel rows into block streams, then CreateImage wraps them in an
 * image stream with a matching color space. Rows are always emitted top row first, whatever the
 * file's row order, with BMP row padding dropped and BGR(A) samples turned into RGB. Paletted
 * depths keep their indices; 16, 24 and 32 bits become 8-bit RGB, and 32-bit alpha becomes a
 * separate soft mask. HasSignature is a standalone probe that consumes bytes from the stream it is
 * given.
 */
using System;
using System.IO;
using Mivoza.Pdf.Imaging.Bmp;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NETStandard
{
    internal class BmpDecoder
    {
        /// <summary>
        /// Image dimensions in pixels; after Read, height is stored positive even for top-down
        /// files.
        /// </summary>
        private int width;
        private int height;
        /// <summary>
        /// Bits per pixel from the info header; it selects both the row decoding in Read and the
        /// color space in CreateImage.
        /// </summary>
        private int bitsPerPixel;

        /// <summary>
        /// RGB triples, three bytes per entry, filled only for 1, 4 and 8 bits per pixel.
        /// </summary>
        private byte[] palette;

        /// <summary>
        /// Per-pixel alpha, one byte each, created only for 32-bit images; when it is non-null,
        /// CreateImage adds a soft mask.
        /// </summary>
        private PdfBlockStream alphaData;


        /// <summary>
        /// Decoded samples for all rows in output order; Read appends to it and CreateImage rewinds
        /// it.
        /// </summary>
        private PdfBlockStream pixelData;

        internal BmpDecoder()
        {
            pixelData = new PdfBlockStream();
        }

        /// <summary>
        /// The bitmap must start at stream position 0, because pixel rows are located by absolute
        /// seeks from the beginning using the header's data offset.
        /// </summary>
        internal void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);

            // The first two bytes must be 'B' 'M', which give 0x4D42 when read little-endian.
            if (reader.ReadInt16() != 0x4D42)
            {
                throw new BmpDecodeException("Invalid bitmap image.");
            }

            // Skips the file-size and reserved fields of the file header, which sit before the
            // pixel data offset.
            byte[] fileHeader = reader.ReadBytes(8);

            int dataOffset = reader.ReadInt32();

            int headerSize = reader.ReadInt32();

            width = reader.ReadInt32();

            height = reader.ReadInt32();

            // Width must be positive and height non-zero. int.MinValue is rejected because
            // negating it would overflow. A height larger than the stream's byte count is also
            // rejected, which bounds the rowOrder allocation.
            if (width <= 0 || height == 0 || height == int.MinValue || Math.Abs((long)height) > stream.Length)
            {
                throw new BmpDecodeException("Invalid bitmap dimensions.");
            }

            // rowOrder[i] is the stored row to read for output row i. A negative height marks
            // top-down storage, so the mapping is the identity. Otherwise the file is bottom-up;
            // for example, height 3 gives {2, 1, 0}.
            int[] rowOrder = new int[Math.Abs(height)];
            int topDownRow, bottomUpRow;

            if (height < 0)
            {
                height = -height;

                for (topDownRow = 0; topDownRow < height; topDownRow++)
                {
                    rowOrder[topDownRow] = topDownRow;
                }
            }
            else
            {
                for (bottomUpRow = 0; bottomUpRow < height; bottomUpRow++)
                {
                    rowOrder[bottomUpRow] = height - bottomUpRow - 1;
                }
            }

            // The plane count is read only to advance past it.
            short planes = reader.ReadInt16();

            bitsPerPixel = reader.ReadInt16();

            // Sixteen bytes of the info header (size, width, height, planes and bit count) are
            // already consumed, so this skips the rest and leaves the reader at the palette. A
            // 40-byte header gives 24, and at least 24 bytes are always skipped.
            byte[] infoHeaderRest = reader.ReadBytes(Math.Max(headerSize - 16, 24));

            int colorCount, colorIndex;

            if (bitsPerPixel == 1 || bitsPerPixel == 4 || bitsPerPixel == 8)
            {
                // Paletted images read the full 2^bits entries, for example 256 for 8 bits. Each
                // entry is stored in the file as blue, green, red and a reserved byte, and is kept
                // here as red, green, blue, so an 8-bit palette is 768 bytes.
                colorCount = (int)Math.Pow(2, bitsPerPixel);

                palette = new byte[3 * colorCount];

                for (colorIndex = 0; colorIndex < colorCount; colorIndex++)
                {
                    palette[3 * colorIndex + 2] = reader.ReadByte();
                    palette[3 * colorIndex + 1] = reader.ReadByte();
                    palette[3 * colorIndex] = reader.ReadByte();
                    reader.ReadByte();
                }
            }

            if (bitsPerPixel == 1 || bitsPerPixel == 4 || bitsPerPixel == 8 || bitsPerPixel == 16 || bitsPerPixel == 24 || bitsPerPixel == 32)
            {
                // paddedRowSize is the stored row length rounded up to four bytes, and
                // pixelRowSize is the bytes that actually hold pixels; width 10 at 24 bits gives
                // 32 and 30. The last row starts at dataOffset + paddedRowSize * (height - 1), and
                // the check requires only its meaningful bytes to lie inside the stream. Other bit
                // depths skip this check and produce no pixel data below.
                long paddedRowSize = ((long)width * bitsPerPixel + 31) / 32 * 4;
                long pixelRowSize = ((long)width * bitsPerPixel + 7) / 8;

                if (dataOffset < 0 || paddedRowSize > int.MaxValue || dataOffset + paddedRowSize * (height - 1) + pixelRowSize > stream.Length)
                {
                    throw new BmpDecodeException("Invalid bitmap image.");
                }
            }

            long dataPosition = stream.Seek(dataOffset, SeekOrigin.Begin);

            switch (bitsPerPixel)
            {
                case 1:

                    // At one bit per pixel, (width + 7) / 8 bytes hold a row, and the stride is
                    // that rounded up to four. Width 10 gives 2 used bytes in a 4-byte stride;
                    // only the used bytes are written, so the bits stay packed.
                    int monoStride = (width + 7) / 8;
                    int monoLength = monoStride;

                    if (monoStride % 4 != 0)
                    {
                        monoStride += 4 - (monoStride % 4);
                    }

                    byte[] monoRow = new byte[monoStride];

                    // Each output row seeks straight to its stored row, which is where the
                    // rowOrder mapping takes effect.
                    foreach (int monoRowIndex in rowOrder)
                    {
                        long monoPosition = stream.Seek(dataOffset + (long)monoRowIndex * monoStride, SeekOrigin.Begin);
                        int monoRead = stream.Read(monoRow, 0, monoStride);

                        pixelData.Write(monoRow, 0, monoLength);
                    }

                    break;
                case 4:

                    // Two pixels share a byte: width 5 needs 3 bytes, padded to a 4-byte stride,
                    // and the indices stay packed as 4-bit samples.
                    int nibbleStride = (width + 1) / 2;
                    if (nibbleStride % 4 != 0)
                    {
                        nibbleStride += 4 - (nibbleStride % 4);
                    }

                    byte[] nibbleRow = new byte[nibbleStride];

                    int nibbleLength = (width + 1) / 2;

                    foreach (int nibbleRowIndex in rowOrder)
                    {
                        long nibblePosition = stream.Seek(dataOffset + (long)nibbleRowIndex * nibbleStride, SeekOrigin.Begin);
                        int nibbleRead = stream.Read(nibbleRow, 0, nibbleStride);

                        pixelData.Write(nibbleRow, 0, nibbleLength);
                    }


                    break;
                case 8:
                    // There is one palette index per byte, so exactly width bytes are kept from
                    // each padded row.
                    int indexStride = width;
                    if (indexStride % 4 != 0)
                    {
                        indexStride += 4 - (indexStride % 4);
                    }

                    byte[] indexRow = new byte[indexStride];

                    foreach (int indexRowIndex in rowOrder)
                    {
                        long indexPosition = stream.Seek(dataOffset + (long)indexRowIndex * indexStride, SeekOrigin.Begin);
                        int indexRead = stream.Read(indexRow, 0, indexStride);
                        pixelData.Write(indexRow, 0, width);
                    }


                    break;
                case 24:

                    // Stored pixels are blue, green, red; each row is rebuilt as red, green, blue
                    // in rgbRow, which has no padding, so its whole length is written.
                    int bgrStride = 3 * width;
                    if (bgrStride % 4 != 0)
                    {
                        bgrStride += 4 - (bgrStride % 4);
                    }


                    byte[] bgrRow = new byte[bgrStride];
                    byte[] rgbRow = new byte[3 * width];
                    int column, bgrOffset, rgbOffset;

                    foreach (int bgrRowIndex in rowOrder)
                    {
                        stream.Seek(dataOffset + (long)bgrRowIndex * bgrStride, SeekOrigin.Begin);
                        int bgrRead = stream.Read(bgrRow, 0, bgrStride);

                        for (column = 0; column < width; column++)
                        {
                            bgrOffset = 3 * column;
                            rgbOffset = 3 * column;

                            rgbRow[rgbOffset] = bgrRow[bgrOffset + 2];
                            rgbRow[rgbOffset + 1] = bgrRow[bgrOffset + 1];
                            rgbRow[rgbOffset + 2] = bgrRow[bgrOffset];
                        }

                        pixelData.Write(rgbRow, 0, rgbRow.Length);
                    }

                    break;
                case 16:
                    // 16-bit rows use the same four-byte padding as the other depths.
                    int rowStride = 2 * width;
                    if (rowStride % 4 != 0)
                    {
                        rowStride += 4 - (rowStride % 4);
                    }

                    byte[] rowData = new byte[rowStride];

                    byte[] rgbData = new byte[3 * width];

                    int pixel, sourceOffset, targetOffset;
                    int packedPixel;

                    foreach (int packedRowIndex in rowOrder)
                    {
                        long packedPosition = stream.Seek(dataOffset + (long)packedRowIndex * rowStride, SeekOrigin.Begin);
                        int packedRead = stream.Read(rowData, 0, rowStride);

                        for (pixel = 0; pixel < width; pixel++)
                        {
                            sourceOffset = 2 * pixel;
                            targetOffset = 3 * pixel;

                            // Each pixel is a little-endian 16-bit word split into three 5-bit
                            // fields at bits 10, 5 and 0, taken as red, green and blue; the top
                            // bit is ignored. Each field is scaled from 0..31 to 0..255 and
                            // truncated, so 31 gives 255 and 16 gives 131.
                            packedPixel = (rowData[sourceOffset + 0] + rowData[sourceOffset + 1] * 256);
                            rgbData[targetOffset + 0] = (byte)((((packedPixel & 0x7C00) >> 10) / 31.0f) * 255f);
                            rgbData[targetOffset + 1] = (byte)((((packedPixel & 0x3E0) >> 5) / 31.0f) * 255f);
                            rgbData[targetOffset + 2] = (byte)(((packedPixel & 0x1F) / 31.0f) * 255f);
                        }

                        pixelData.Write(rgbData, 0, rgbData.Length);
                    }
                    break;
                case 32:
                    // Only this depth creates alphaData. A 32-bit row is always a multiple of four
                    // bytes, so the stride is exactly 4 * width with no padding step.
                    alphaData = new PdfBlockStream();

                    rowStride = 4 * width;
                    rowData = new byte[rowStride];
                    rgbData = new byte[3 * width];
                    byte[] alphaRow = new byte[width];
                    int alphaPixel, alphaOffset;

                    foreach (int alphaRowIndex in rowOrder)
                    {
                        stream.Seek(dataOffset + (long)alphaRowIndex * rowStride, SeekOrigin.Begin);
                        int alphaRead = stream.Read(rowData, 0, rowStride);

                        for (alphaPixel = 0; alphaPixel < width; alphaPixel++)
                        {
                            alphaOffset = 4 * alphaPixel;
                            pixel = 3 * alphaPixel;

                            // Stored order is blue, green, red, alpha. Color goes to pixelData as
                            // RGB and the fourth byte goes to alphaRow, so both streams keep the
                            // same pixel order.
                            rgbData[pixel] = rowData[alphaOffset + 2];
                            rgbData[pixel + 1] = rowData[alphaOffset + 1];
                            rgbData[pixel + 2] = rowData[alphaOffset + 0];
                            alphaRow[alphaPixel] = rowData[alphaOffset + 3];
                        }

                        pixelData.Write(rgbData, 0, rgbData.Length);
                        alphaData.Write(alphaRow, 0, alphaRow.Length);
                    }
                    break;
            }

        }

        /// <summary>
        /// Must follow Read: it builds the image dictionary from the decoded fields and attaches
        /// pixelData as the image stream.
        /// </summary>
        internal PdfCosStream CreateImage()
        {
            PdfCosStream image = new PdfCosStream();
            image[PdfNames.Subtype] = PdfNames.Image;
            image[PdfNames.Width] = new PdfCosNumber(width);
            image[PdfNames.Height] = new PdfCosNumber(height);
            // Depths above 8 were expanded to 8-bit samples by Read, so they report 8; paletted
            // depths keep their own bit size.
            image[PdfNames.BitsPerComponent] = new PdfCosNumber(bitsPerPixel > 8 ? 8 : bitsPerPixel);

            // Read leaves pixelData at its end, so it is rewound before being handed on.
            pixelData.Position = 0;

            switch (bitsPerPixel)
            {
                case 24:
                case 32:
                case 16:
                    image[PdfNames.ColorSpace] = PdfNames.DeviceRGB;
                    break;
                // 4- and 8-bit images use an indexed RGB space whose color count is 2^bits,
                // matching the number of palette entries Read loaded.
                case 8:
                case 4:
                    PdfIndexedColorSpace indexedColorSpace = new PdfIndexedColorSpace();
                    indexedColorSpace.BaseColorSpace = new PdfRgbColorSpace();
                    indexedColorSpace.ColorCount = 1 << bitsPerPixel;
                    indexedColorSpace.ColorTable = palette;

                    image[PdfNames.ColorSpace] = indexedColorSpace.CosObject;
                    break;
                // 1-bit images get a literal Indexed array: base DeviceRGB, highest index 1, and
                // the six-byte palette as a string.
                case 1:
                    PdfCosArray colorSpace = new PdfCosArray();
                    colorSpace.Add(PdfNames.Indexed);
                    colorSpace.Add(PdfNames.DeviceRGB);
                    colorSpace.Add(new PdfCosNumber(1));
                    colorSpace.Add(new PdfCosBinaryString(palette));

                    image[PdfNames.ColorSpace] = colorSpace;
                    break;
            }

            image[PdfNames.Filter] = PdfNames.FlateDecode;
            image.InternalStream = Filter.DisconnectDomain(pixelData);

            // Alpha becomes an 8-bit DeviceGray image of the same size, linked through SMask, so
            // each pixel's alpha byte sets its opacity.
            if (alphaData != null)
            {
                PdfCosStream softMask = new PdfCosStream();
                softMask[PdfNames.Width] = new PdfCosNumber(width);
                softMask[PdfNames.Height] = new PdfCosNumber(height);
                softMask[PdfNames.BitsPerComponent] = new PdfCosNumber(8);
                softMask[PdfNames.Subtype] = PdfNames.Image;
                softMask[PdfNames.ColorSpace] = PdfNames.DeviceGray;
                softMask[PdfNames.Filter] = PdfNames.FlateDecode;
                softMask.InternalStream = Filter.DisconnectDomain(alphaData);

                image[PdfNames.SMask] = softMask;
            }

            return image;
        }

        /// <summary>
        /// Reads up to eight bytes and reports whether the first two are 0x42 0x4D. The stream is
        /// left past those bytes, so it must be moved back before Read.
        /// </summary>
        internal static bool HasSignature(Stream stream)
        {
            byte[] header = new byte[8];
            int bytesRead = stream.Read(header, 0, 8);
            if (header[0] == 0x42)
            {
                if (header[1] == 0x4D)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
