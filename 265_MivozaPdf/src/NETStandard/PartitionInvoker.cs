/*
 * Decodes one GIF image block into a PDF indexed image. The constructor takes the transparent
 * index and the stream-wide color table. ConnectGroup then reads the block's position, size and
 * flags, swaps in a local color table when one is present, and gathers the LZW data sub-blocks
 * into compressedData. AttachXmlFile must follow: through DecodePixels it LZW-decodes the data
 * into one byte per pixel and reorders interlaced rows. It then wraps the pixels with an Indexed
 * color space built from the color table and, if a transparent index was given, a color key mask.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
    //=========================================================================
    // Summary:
    //    A class represents GIF image decoder.
    //=========================================================================
    internal class PartitionInvoker
    {
        //=====================================================================
        // Summary:
        //    Gets a value containing the image left position.
        //=====================================================================
        private int left;

        //=====================================================================
        // Summary:
        //    Gets a value containing the image top position.
        //=====================================================================
        private int top;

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
        //    Gets a value supplied when the decoder is created.
        //=====================================================================
        private int reservedValue;

        //=====================================================================
        // Summary:
        //    Gets a value containing the color table.
        //=====================================================================
        private byte[] colorTable;

        //=====================================================================
        // Summary:
        //    Gets a value indicating whether the image is interlaced.
        //=====================================================================
        private bool interlaced;

        //=====================================================================
        // Summary:
        //    Gets a value containing the LZW minimum code size.
        //=====================================================================
        private int minimumCodeSize;

        //=====================================================================
        // Summary:
        //    Gets a value containing the index of the transparent color, if
        //    any, with the default value of -1.
        //=====================================================================
        private int transparentColorIndex;

        //=====================================================================
        // Summary:
        //    Gets the compressed image data.
        //=====================================================================
        private PdfBlockStream compressedData;

        //=====================================================================
        // Summary:
        //    Initializes a new instance of the GIF image decoder.
        //
        // Parameters:
        //    value:
        //      A value stored by the decoder.
        //
        //    transparentColorIndex:
        //      Index of the transparent color, if any; otherwise, -1.
        //
        //    colorTable:
        //      The global color table at the beginning of the stream.
        //=====================================================================
        internal PartitionInvoker(int value, int transparentColorIndex, byte[] colorTable)
        {
            reservedValue = value;
            this.transparentColorIndex = transparentColorIndex;
            this.colorTable = colorTable;
            // compressedData starts empty; ConnectGroup fills it and DecodePixels consumes it.
            compressedData = new PdfBlockStream();
        }

        //=====================================================================
        // Summary:
        //    Gets a value containing image width.
        //=====================================================================
        internal int RemoveFunction
        {
            get
            {
                return width;
            }
        }

        //=====================================================================
        // Summary:
        //    Gets a value containing image height.
        //=====================================================================
        internal int ClearQueue
        {
            get
            {
                return height;
            }
        }

        //=====================================================================
        // Summary:
        //    Decodes image data from GIF image stream.
        //
        // Parameters:
        //    stream:
        //      GIF image stream.
        //=====================================================================
        internal bool ConnectGroup(Stream stream)
        {
            // Descriptor fields are read in order: left, top, width and height as 16-bit values,
            // then one packed flags byte.
            TreeNodeInfo reader = new TreeNodeInfo(stream);
            left = reader.ReadUInt16();
            top = reader.ReadUInt16();
            width = reader.ReadUInt16();
            height = reader.ReadUInt16();
            byte packedFields = (byte)reader.ReadByte();
            // Bit 0x80 of the flags marks a local color table and bit 0x40 interlacing. The low
            // three bits give the table size as 2^(n+1) entries, so n = 7 gives 256 entries, 768
            // bytes.
            bool hasLocalColorTable = (packedFields & 128) == 128;
            int colorTableSize = 1 << (int)((packedFields & 7) + 1);
            if (hasLocalColorTable)
            {
                // A local table replaces the one passed to the constructor for this image and for
                // the color space built later.
                colorTable = new byte[3 * colorTableSize];
            }
            interlaced = ((packedFields & 64) == 64);
            // A short read of the local table ends decoding with false rather than an exception.
            if (hasLocalColorTable && stream.Read(colorTable, 0, colorTable.Length) != colorTable.Length)
            {
                return false;
            }
            // This is the LZW minimum code size byte; -1 means the stream ended.
            minimumCodeSize = stream.ReadByte();
            if (minimumCodeSize == -1)
            {
                return false;
            }
            // Image data follows as sub-blocks, each a length byte followed by that many bytes (at
            // most 255). A zero length ends the chain, and a -1 from ReadByte at end of stream
            // also ends the loop because it is not positive.
            int blockSize = stream.ReadByte();
            byte[] block = new byte[255];
            while (blockSize > 0)
            {
                if (stream.Read(block, 0, blockSize) == blockSize)
                {
                    compressedData.Write(block, 0, blockSize);
                }
                else
                {
                    return false;
                }
                blockSize = stream.ReadByte();
            }
            // Rewound so DecodePixels reads the codes from the first byte.
            compressedData.Position = 0L;
            return true;
        }

        //=====================================================================
        // Summary:
        //    Returns image.
        //    
        // Parameters:
        //    decodeTransparentColor:
        //      A value indicating whether to decode image transparent color.
        //=====================================================================
        internal PdfCosStream AttachXmlFile(bool decodeTransparentColor)
        {
            PdfCosStream image = new PdfCosStream();
            image[PdfNames.Filter] = (PdfCosObject)PdfNames.FlateDecode;
            image[PdfNames.Subtype] = (PdfCosObject)PdfNames.Image;
            image[PdfNames.Width] = new PdfCosNumber((double)RemoveFunction);
            image[PdfNames.Height] = new PdfCosNumber((double)ClearQueue);
            // Pixels are always one byte per index here, so BitsPerComponent is 8 whatever the
            // color table size.
            image[PdfNames.BitsPerComponent] = (PdfCosObject)new PdfCosNumber(8.0);
            image.InternalStream = (Filter.RemoveFunction(DecodePixels()));
            if (transparentColorIndex != -1)
            {
                PdfCosArray mask = new PdfCosArray();
                mask.Add((PdfCosObject)new PdfCosNumber((double)transparentColorIndex));
                mask.Add((PdfCosObject)new PdfCosNumber((double)transparentColorIndex));
                image[PdfNames.Mask] = (PdfCosObject)mask;
            }
            PdfCosStream paletteStream = new PdfCosStream();
            paletteStream[PdfNames.Filter] = (PdfCosObject)PdfNames.FlateDecode;
            paletteStream.InternalStream = (Filter.RemoveFunction(new MemoryStream(colorTable)));
            PdfCosArray colorSpace = new PdfCosArray();
            colorSpace.Add(PdfNames.Indexed);
            colorSpace.Add(PdfNames.DeviceRGB);
            // The highest index comes from the table length: a 768-byte table gives 768/3 - 1 =
            // 255.
            colorSpace.Add(new PdfCosNumber((double)(colorTable.Length / 3 - 1)));
            colorSpace.Add((PdfCosObject)paletteStream);
            image[PdfNames.ColorSpace] = (PdfCosObject)colorSpace;
            return image;
        }

        //=====================================================================
        // Summary:
        //    Decompresses LZW image data into pixel indices.
        //=====================================================================
        private PdfStream DecodePixels()
        {
            // Output holds one byte per pixel, up to width*height bytes.
            PdfMemoryStream pixels = new PdfMemoryStream(width * height);
            int pixelCount = width * height;
            // Codes are sized from the minimum code size. With 8, the clear code is 256, the end
            // code 257 and the first new entry 258, and codes start at 9 bits with mask 511.
            int codeSize = minimumCodeSize + 1;
            int clearCode = 1 << minimumCodeSize;
            int endCode = clearCode + 1;
            int nextCode = endCode + 1;
            int code = -1;
            int oldCode = -1;
            int codeMask = (1 << codeSize) - 1;
            int bitCount = 0;
            // prefix and suffix form the string table: entry n is the string of entry prefix[n]
            // followed by byte suffix[n]. pixelStack collects a string back to front, so popping
            // it yields pixels in order.
            int[] prefix = new int[4096];
            int[] suffix = new int[4096];
            int[] pixelStack = new int[4097];
            int stackTop = 0;
            int pixelIndex = 0;
            int datum = 0;
            int firstChar = 0;
            int inCode = -1;
            code = 0;
            // Root codes below the clear code stand for their own byte value.
            while (code < clearCode)
            {
                prefix[code] = 0;
                suffix[code] = (byte)code;
                code++;
            }
            // Each pass either emits one pixel from the stack or, when the stack is empty, reads
            // and expands the next code. The loop ends once width*height pixels are written, so
            // later codes are ignored.
            while (pixelIndex < pixelCount)
            {
                if (stackTop == 0)
                {
                    // Bits are gathered least significant first: each new byte is shifted above
                    // the bits already in datum, and a code is taken from the low bits once enough
                    // are present.
                    if (bitCount < codeSize)
                    {
                        datum += compressedData.ReadByte() << bitCount;
                        bitCount += 8;
                        continue;
                    }
                    code = (datum & codeMask);
                    datum >>= codeSize;
                    bitCount -= codeSize;
                    // A code beyond the next free slot cannot be in the table, and the end code
                    // ends the data; either one stops decoding early.
                    if (code > nextCode || code == endCode)
                    {
                        break;
                    }
                    // A clear code resets the code width and drops all added entries; the next
                    // code is then handled as the first one.
                    if (code == clearCode)
                    {
                        codeSize = minimumCodeSize + 1;
                        codeMask = (1 << codeSize) - 1;
                        nextCode = clearCode + 2;
                        oldCode = -1;
                        continue;
                    }
                    // The first code after a reset is a root: it is pushed directly and remembered
                    // as the previous code.
                    if (oldCode == -1)
                    {
                        pixelStack[stackTop++] = suffix[code];
                        oldCode = code;
                        firstChar = code;
                        continue;
                    }
                    inCode = code;
                    // A code equal to the next free slot is not yet in the table. It stands for
                    // the previous string plus that string's first byte, so that byte is pushed
                    // and the previous code is expanded instead.
                    if (code == nextCode)
                    {
                        pixelStack[stackTop++] = (byte)firstChar;
                        code = oldCode;
                    }
                    // Walks the prefix chain back to a root, pushing each suffix so the string
                    // comes out reversed on the stack.
                    while (code > clearCode)
                    {
                        pixelStack[stackTop++] = suffix[code];
                        code = prefix[code];
                    }
                    firstChar = suffix[code];
                    if (nextCode > 4096)
                    {
                        break;
                    }
                    // Pushes the root's byte, which is the first byte of the whole string and is
                    // kept in firstChar for the next entry.
                    pixelStack[stackTop++] = suffix[code];
                    // Adds the new entry: the previous string plus the first byte of the current
                    // one. The table stops growing at 4096 entries.
                    if (nextCode < 4096)
                    {
                        prefix[nextCode] = oldCode;
                        suffix[nextCode] = firstChar;
                        nextCode++;
                    }
                    // When the next slot no longer fits in the current width, the width grows by
                    // one bit, up to 12. With 9-bit codes, reaching slot 512 moves to 10 bits.
                    if (nextCode == codeMask + 1 && nextCode < 4096)
                    {
                        codeSize++;
                        codeMask = (1 << codeSize) - 1;
                    }
                    oldCode = inCode;
                }
                // Pops one pixel per outer pass.
                stackTop--;
                pixels.WriteByte((byte)pixelStack[stackTop]);
            }
            // Interlaced images store rows in four passes. The pairs in passes are start row and
            // row step: 0/8, 4/8, 2/4, 1/2.
            if (interlaced)
            {
                byte[] buffer = pixels.Buffer;
                byte[] deinterlaced = new byte[pixelCount];
                int[] passes = new int[8]
                {
                    0,
                    8,
                    4,
                    8,
                    2,
                    4,
                    1,
                    2
                };
                int passRows = 0;
                int sourceRow = 0;
                for (int i = 0; i < 4; i++)
                {
                    // Rows in a pass, rounded up. For height 10, pass one has (10-0+7)/8 = 2 rows
                    // (0 and 8), pass two 1 (row 4), pass three 2 (rows 2 and 6) and pass four 5
                    // (the odd rows), 10 in all.
                    passRows = (height - passes[2 * i] + passes[2 * i + 1] - 1) / passes[2 * i + 1];
                    for (pixelIndex = 0; pixelIndex < passRows; pixelIndex++)
                    {
                        // Source rows are consumed in stored order, and each is copied to its
                        // display row, start + step * index.
                        System.Buffer.BlockCopy(buffer, sourceRow * width, deinterlaced, (passes[2 * i] + passes[2 * i + 1] * pixelIndex) * width, width);
                        sourceRow++;
                    }
                }
                // The reordered rows are copied back into the output stream's own buffer, so the
                // returned stream holds the rows in display order.
                System.Buffer.BlockCopy(deinterlaced, 0, buffer, 0, pixelCount);
            }
            pixels.Position = 0L;
            return (PdfStream)pixels;
        }

    }
}
