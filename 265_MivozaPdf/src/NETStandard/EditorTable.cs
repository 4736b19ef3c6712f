/*
 * Turns a PNG stream into a PDF image stream in two calls. CloneAssistant checks the signature and
 * walks the chunks. It records size, bit depth and color type, keeps the palette and transparency
 * chunks, and joins the compressed data chunks. It then unfilters or de-interlaces that data into
 * the imageData field. IncreaseQueue must run afterwards: it reads those fields to build the image
 * dictionary, an indexed color space from the palette, and a soft mask taken from either a
 * per-pixel alpha channel or the palette transparency table. The two methods share state only
 * through the fields, so one instance serves one image.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Imaging.Png;

namespace Mivoza.Pdf.NetStandard
{
    //=========================================================================
    // Summary:
    //    A class represents PNG image decoder.
    //=========================================================================
    internal class EditorTable
    {
        //=====================================================================
        // Summary:
        //    Gets a value containing image width.
        //=====================================================================
        private int width;

        //=====================================================================
        // Summary:
        //    Gets a value containing image height.
        //=====================================================================
        private int height;

        //=====================================================================
        // Summary:
        //    Gets a value containing the number of bits per color component.
        //=====================================================================
        private int bitDepth;

        //=====================================================================
        // Summary:
        //    Gets a value containing the PNG color type.
        //=====================================================================
        private int colorType;

        //=====================================================================
        // Summary:
        //    Gets palette data.
        //=====================================================================
        private PdfBlockStream palette;

        //=====================================================================
        // Summary:
        //    Gets transparency information.
        //=====================================================================        
        private PdfBlockStream transparency;

        //=====================================================================
        // Summary:
        //    Gets image data.
        //=====================================================================
        private PdfBlockStream imageData;

        //=====================================================================
        // Summary:
        //    Creates new PNG image decoder.
        //=====================================================================

        internal EditorTable()
        {
            // Only the data buffer is created up front; palette and transparency stay null unless
            // their chunks appear, and IncreaseQueue tests transparency for null to decide whether
            // to build a palette-based mask.
            imageData = new PdfBlockStream();
        }

        //=====================================================================
        // Summary:
        //    Decodes image data from PNG image stream.
        //
        // Parameters:
        //    stream:
        //      PNG image stream.
        //=====================================================================
        internal void CloneAssistant(Stream stream)
        {
            // One 1024-byte scratch buffer is reused for every chunk copy, so chunk bodies of any
            // length are moved in pieces of at most that size.
            byte[] buffer = new byte[1024];
            // The signature check also advances the stream by eight bytes, which leaves it at the
            // first chunk's length field, where the loop below starts reading.
            if (!ClearQueue(stream))
            {
                throw new PngDecodeException("Invalid PNG image, unknown PNG signature.");
            }
            PdfCosDictionary decodeParms = new PdfCosDictionary();
            // Predictor 15 is the PDF value for PNG-style prediction, in which every row starts
            // with its own filter type byte.
            decodeParms[PdfNames.Predictor] = (PdfCosObject)new PdfCosNumber(15.0);
            PdfCosNumber colors = new PdfCosNumber(3.0);
            // The colors number is inserted before its value is known; the header case later
            // changes Value on this same object, so the dictionary sees the final component count
            // without being written again.
            decodeParms[PdfNames.Colors] = (PdfCosObject)colors;
            SymbolConverter reader = new SymbolConverter(stream);
            int count = buffer.Length;
            int bytesRead = 0;
            int interlaceMethod = 0;
            bool readChunks = true;
            // Each pass handles one chunk: length, type, body, then the trailing four-byte
            // checksum, which is skipped and never verified.
            while (readChunks)
            {
                int chunkLength = reader.QuoteVector();
                int chunkType = reader.QuoteVector();
                // A zero type value is taken to mean the chunks ran out before the end chunk was
                // seen.
                if (chunkType == 0)
                {
                    throw new PngDecodeException("Invalid PNG image, missing IEND chunk.");
                }
                // On the end chunk the loop stops at once, without reading its checksum, since
                // nothing after it is used.
                if (chunkType == 1229278788)
                {
                    readChunks = false;
                    continue;
                }
                switch (chunkType)
                {
                    // The header chunk body is 13 bytes: two four-byte values for width and
                    // height, then five single bytes. Reading exactly these leaves the stream at
                    // the checksum that the seek after the switch skips.
                    case 1229472850:
                        {
                            width = reader.QuoteVector();
                            decodeParms[PdfNames.Columns] = (PdfCosObject)new PdfCosNumber((double)width);
                            height = reader.QuoteVector();
                            bitDepth = reader.DisconnectDeployment();
                            decodeParms[PdfNames.BitsPerComponent] = (PdfCosObject)new PdfCosNumber((double)bitDepth);
                            colorType = reader.DisconnectDeployment();
                            // Samples per pixel: gray and palette images carry one sample (for
                            // palette images an index), RGB three, gray plus alpha two, RGBA four.
                            // Any other value leaves the count at its initial 3.
                            switch (colorType)
                            {
                                case 3:
                                case 0:
                                    colors.Value = 1.0;
                                    break;
                                case 2:
                                    colors.Value = 3.0;
                                    break;
                                case 4:
                                    colors.Value = 2.0;
                                    break;
                                case 6:
                                    colors.Value = 4.0;
                                    break;
                            }
                            // The compression and filter method bytes are read only to move past
                            // them; their values are not checked.
                            int compressionMethod = reader.DisconnectDeployment();
                            int filterMethod = reader.DisconnectDeployment();
                            interlaceMethod = reader.DisconnectDeployment();
                            break;
                        }
                    case 1347179589:
                        {
                            // The palette chunk is copied whole; IncreaseQueue later treats it as
                            // RGB triplets.
                            palette = new PdfBlockStream();
                            ReadChunkData(stream, buffer, chunkLength, palette);
                            break;
                        }
                    case 1229209940:
                        {
                            // Data chunks are appended to imageData in file order, so several data
                            // chunks form one continuous compressed stream. A short read here
                            // throws, unlike in ReadChunkData.
                            PdfBlockStream chunkData = new PdfBlockStream();
                            while (chunkLength > 0)
                            {
                                count = Math.Min(chunkLength, buffer.Length);
                                bytesRead = stream.Read(buffer, 0, count);
                                if (bytesRead != count)
                                {
                                    throw new PngDecodeException("Invalid PNG image, missing chunk data.");
                                }
                                chunkData.Write(buffer, 0, count);
                                chunkLength -= count;
                            }
                            chunkData.WriteTo(imageData);
                            break;
                        }
                    case 1951551059:
                        {
                            // The transparency chunk is kept as raw bytes; for palette images
                            // IncreaseQueue uses it as one alpha value per palette index.
                            transparency = new PdfBlockStream();
                            ReadChunkData(stream, buffer, chunkLength, transparency);
                            break;
                        }
                    default:
                        // Unknown chunks are skipped together with their checksum. The continue
                        // bypasses the checksum seek below, which would otherwise skip four more
                        // bytes.
                        stream.Seek((long)(chunkLength + 4), SeekOrigin.Current);
                        continue;
                }
                // Every handled chunk ends here by stepping over its four-byte checksum.
                stream.Seek(4L, SeekOrigin.Current);
            }
            // Rewinds the joined compressed data so the filter reads it from the start.
            imageData.Position = 0L;
            PdfBlockStream source = Filter.IncreaseQueue(imageData);
            // imageData is then emptied and reused as the output buffer for the unfiltered pixels.
            imageData.SetLength(0L, false);
            // Non-interlaced data goes through the predictor, using the Columns, BitsPerComponent
            // and Colors values set from the header.
            if (interlaceMethod == 0)
            {
                Filter.ApplyPngPredictor(source, decodeParms, imageData);
                return;
            }
            // Bytes per whole pixel, rounded up. For example, 8-bit RGB gives (8*3+7)/8 = 3,
            // 16-bit RGBA gives (16*4+7)/8 = 8, and 1-bit gray gives (1+7)/8 = 1.
            int bytesPerPixel = (bitDepth * (int)colors.Value + 7) / 8;
            Filter.DeinterlaceAdam7(source, width, height, bytesPerPixel, imageData);
        }

        //=====================================================================
        // Summary:
        //    Copies up to chunkLength bytes of chunk data into target.
        //=====================================================================
        private static void ReadChunkData(Stream stream, byte[] buffer, int chunkLength, PdfBlockStream target)
        {
            // Reads in buffer-sized pieces until chunkLength bytes are copied. A read of zero ends
            // the loop early without error, so target may hold fewer bytes than the chunk
            // declared.
            while (chunkLength > 0)
            {
                int bytesRead = stream.Read(buffer, 0, Math.Min(chunkLength, buffer.Length));
                if (bytesRead <= 0)
                {
                    break;
                }
                target.Write(buffer, 0, bytesRead);
                chunkLength -= bytesRead;
            }
        }

        //=====================================================================
        // Summary:
        //    Returns image dictionary.
        //=====================================================================
        internal PdfCosStream IncreaseQueue()
        {
            // Depends on the fields CloneAssistant filled. Width, height and bit depth go straight
            // into the dictionary.
            PdfCosStream image = new PdfCosStream();
            image[PdfNames.Subtype] = (PdfCosObject)PdfNames.Image;
            image[PdfNames.Width] = (PdfCosObject)new PdfCosNumber((double)width);
            image[PdfNames.Height] = (PdfCosObject)new PdfCosNumber((double)height);
            image[PdfNames.BitsPerComponent] = (PdfCosObject)new PdfCosNumber((double)bitDepth);
            // imageData is rewound so both the alpha scan and the final compression start at the
            // first pixel.
            imageData.Position = 0L;
            PdfBlockStream alphaData = null;
            // Color type picks the color space; only the palette and alpha cases can fill
            // alphaData for a soft mask.
            switch (colorType)
            {
                case 0:
                    image[PdfNames.ColorSpace] = (PdfCosObject)PdfNames.DeviceGray;
                    break;
                case 2:
                    image[PdfNames.ColorSpace] = (PdfCosObject)PdfNames.DeviceRGB;
                    break;
                case 3:
                    {
                        // The raw palette bytes are passed through Filter.RemoveFunction into a
                        // separate stream labelled FlateDecode, which serves as the lookup table.
                        PdfCosStream paletteStream = new PdfCosStream();
                        paletteStream.InternalStream = (Filter.RemoveFunction(palette));
                        paletteStream[PdfNames.Filter] = (PdfCosObject)PdfNames.FlateDecode;
                        PdfCosArray colorSpace = new PdfCosArray();
                        colorSpace.Add(PdfNames.Indexed);
                        colorSpace.Add(PdfNames.DeviceRGB);
                        // The Indexed array is [Indexed, DeviceRGB, highest index, table]; a
                        // 48-byte palette gives 48/3 - 1 = 15 as the highest index.
                        colorSpace.Add(new PdfCosNumber((double)(palette.Length / 3 - 1)));
                        colorSpace.Add(paletteStream);
                        image[PdfNames.ColorSpace] = (PdfCosObject)colorSpace;
                        // With a transparency table, each pixel's index is looked up to give one
                        // 8-bit alpha byte per pixel. Indices past the table's end, and the -1
                        // ReadByte returns at the end of data, map to 255, fully opaque.
                        if (transparency != null)
                        {
                            alphaData = new PdfBlockStream();
                            byte[] alphaTable = transparency.ToArray();
                            // Only 4-bit and 8-bit indices are expanded. For other depths
                            // alphaData stays empty, and the length test further down attaches no
                            // mask.
                            switch (bitDepth)
                            {
                                case 4:
                                    // At 4 bits two pixels share a byte, high nibble first, so the
                                    // inner loop steps by two. A width of 5 reads 3 bytes per row
                                    // and writes 5 alpha values; the unused low nibble of the last
                                    // byte is skipped by the width test.
                                    for (int row = 0; row < height; row++)
                                    for (int i = 0; i < width; i += 2)
                                    {
                                        int packed = imageData.ReadByte();
                                        int index = packed >> 4 & 15;
                                        if (index >= 0 && index < alphaTable.Length)
                                        {
                                            alphaData.WriteByte(alphaTable[index]);
                                        }
                                        else
                                        {
                                            alphaData.WriteByte(255);
                                        }
                                        if (i + 1 >= width)
                                        {
                                            continue;
                                        }
                                        index = (packed & 15);
                                        if (index >= 0 && index < alphaTable.Length)
                                        {
                                            alphaData.WriteByte(alphaTable[index]);
                                        }
                                        else
                                        {
                                            alphaData.WriteByte(255);
                                        }
                                    }
                                    break;
                                case 8:
                                    {
                                        // At 8 bits each byte is one index, so the image is read
                                        // as one run of width*height bytes with no row handling.
                                        for (int j = 0; j < width * height; j++)
                                        {
                                            int index = imageData.ReadByte();
                                            if (index >= 0 && index < alphaTable.Length)
                                            {
                                                alphaData.WriteByte(alphaTable[index]);
                                            }
                                            else
                                            {
                                                alphaData.WriteByte(255);
                                            }
                                        }
                                        break;
                                    }
                            }
                            // Both streams are rewound: alphaData for the mask compression, and
                            // imageData because the scan above consumed it.
                            alphaData.Position = 0L;
                            imageData.Position = 0L;
                        }
                        break;
                    }
                case 4:
                    // Gray plus alpha is split so that imageData holds gray samples only and
                    // alphaData one byte per pixel. The imageData field itself is replaced by the
                    // stripped stream.
                    alphaData = new PdfBlockStream();
                    imageData = RemoveAlphaChannel(imageData, alphaData);
                    image[PdfNames.ColorSpace] = (PdfCosObject)PdfNames.DeviceGray;
                    break;
                case 6:
                    // Handled as above, but with three color samples per pixel.
                    alphaData = new PdfBlockStream();
                    imageData = RemoveAlphaChannel(imageData, alphaData);
                    image[PdfNames.ColorSpace] = (PdfCosObject)PdfNames.DeviceRGB;
                    break;
            }
            // The pixel stream goes through Filter.RemoveFunction and is marked FlateDecode; for
            // palette images these are still packed indices at the original bit depth.
            image[PdfNames.Filter] = (PdfCosObject)PdfNames.FlateDecode;
            image.InternalStream = (Filter.RemoveFunction(imageData));
            // A mask is attached only when alpha bytes exist. RemoveAlphaChannel empties alphaData
            // when every pixel is opaque, so fully opaque images carry no soft mask.
            if (alphaData != null && alphaData.Length > 0L)
            {
                PdfCosStream softMask = new PdfCosStream();
                softMask[PdfNames.Width] = (PdfCosObject)new PdfCosNumber((double)width);
                softMask[PdfNames.Height] = (PdfCosObject)new PdfCosNumber((double)height);
                // The mask is always 8 bits per sample, because every alpha path writes one byte
                // per pixel, 16-bit sources included.
                softMask[PdfNames.BitsPerComponent] = (PdfCosObject)new PdfCosNumber(8.0);
                softMask[PdfNames.Filter] = (PdfCosObject)PdfNames.FlateDecode;
                softMask[PdfNames.Subtype] = (PdfCosObject)PdfNames.Image;
                softMask[PdfNames.ColorSpace] = (PdfCosObject)PdfNames.DeviceGray;
                softMask.InternalStream = (Filter.RemoveFunction(alphaData));
                image[PdfNames.SMask] = (PdfCosObject)softMask;
            }
            return image;
        }

        //=====================================================================
        // Summary:
        //    Removes alpha channel from image data.
        //
        // Parameters
        //    stream:
        //      Source stream.
        //
        //    alphaStream:
        //      Stream to write alpha channel data.
        //
        // Returns:
        //      Stream with alpha channel removed.
        //=====================================================================
        private PdfBlockStream RemoveAlphaChannel(Stream stream, Stream alphaStream)
        {
            PdfBlockStream result = new PdfBlockStream();
            bool hasTransparency = false;
            // Color type 4 has one color sample before its alpha sample, and type 6 has three; the
            // method is called only for these two types.
            int colorComponents = (colorType == 4) ? 1 : 3;
            // Row sizes in bytes with and without the alpha sample. RGBA at 8 bits and width 10
            // gives 4*10*8/8 = 40 source bytes and 30 target bytes; at 16 bits it gives 80 and 60.
            int sourceRowLength = (colorComponents + 1) * width * bitDepth / 8;
            int targetRowLength = colorComponents * width * bitDepth / 8;
            byte[] sourceRow = new byte[sourceRowLength];
            byte[] targetRow = new byte[targetRowLength];
            // Starts opaque; for bit depths other than 8 and 16 it never changes, so every pixel
            // is written as 255.
            byte alpha = 255;
            // Each pass reads one row's worth of bytes, treating the data as rows of packed
            // samples with nothing between them.
            while (stream.Read(sourceRow, 0, sourceRow.Length) > 0)
            {
                for (int i = 0; i < width; i++)
                {
                    // Copies the color samples of pixel i and drops its alpha sample. For 8-bit
                    // RGBA, pixel 2 is read from offset 2*4 = 8 and written at 2*3 = 6, three
                    // bytes long.
                    Array.Copy(sourceRow, i * (colorComponents + 1) * bitDepth / 8, targetRow, i * colorComponents * bitDepth / 8, colorComponents * bitDepth / 8);
                }
                if (alphaStream != null)
                {
                    for (int j = 0; j < width; j++)
                    {
                        if (bitDepth == 8)
                        {
                            // At 8 bits the alpha byte directly follows the pixel's color bytes.
                            alpha = sourceRow[j * (colorComponents + 1) + colorComponents];
                        }
                        if (bitDepth == 16)
                        {
                            // At 16 bits only the high byte of the alpha sample is kept, so the
                            // mask stays at 8 bits. For 16-bit RGBA, pixel 1's alpha starts at 1*8
                            // + 6 = 14.
                            byte highByte = sourceRow[j * (colorComponents + 1) * 16 / 8 + colorComponents * 16 / 8];
                            byte lowByte = sourceRow[j * (colorComponents + 1) * 16 / 8 + colorComponents * 16 / 8 + 1];
                            alpha = highByte;
                        }
                        alphaStream.WriteByte(alpha);
                        // A single alpha below 255 anywhere in the image is enough to keep the
                        // mask.
                        if (alpha != byte.MaxValue)
                        {
                            hasTransparency = true;
                        }
                    }
                }
                result.Write(targetRow, 0, targetRow.Length);
            }
            // If every alpha was 255 the alpha stream is emptied, which the caller reads as no
            // mask needed.
            if (!hasTransparency)
            {
                alphaStream.SetLength(0L);
            }
            // Rewound so the caller can compress the color-only rows from the start.
            result.Position = 0L;
            return result;
        }


        //=====================================================================
        // Summary:
        //    Returns a value indicating whether the stream contains PNG format.
        //
        // Parameters:
        //    stream:
        //      A stream to check.
        //
        // Returns:
        //    A value indicating whether the stream contains PNG format.
        //=====================================================================
        internal static bool ClearQueue(Stream stream)
        {
            byte[] signature = new byte[8];
            // Reads the first eight bytes and compares each with fixed signature values. The
            // stream stays advanced past them whatever the result, which the chunk loop in
            // CloneAssistant depends on.
            int bytesRead = stream.Read(signature, 0, 8);
            if (signature[0] == 137)
            {
                if (signature[1] == 80 && signature[2] == 78 && signature[3] == 71 && signature[4] == 13 && signature[5] == 10 && signature[6] == 26)
                {
                    return signature[7] == 10;
                }
            }
            return false;
        }
    }
}
