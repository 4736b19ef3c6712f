/*
 * Decodes one GIF image into a PDF indexed-color image stream. ReadImage consumes the image
 * descriptor, an optional local color table and the LZW data sub-blocks, collecting the compressed
 * bytes in imageData. CreateImage then LZW-decodes them into one index byte per pixel, undoes
 * interlacing, and builds the dictionary with an Indexed DeviceRGB space and an optional color-key
 * mask. ReadImage must succeed before CreateImage, because decoding relies on minimumCodeSize,
 * width, height and imageData set there.
 */
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;

namespace Mivoza.Pdf.NETStandard
{
    internal class GifDecoder
    {
        private int left;
        private int top;
        private int width;
        private int height;
        private int frameIndex;

        /// <summary>
        /// RGB triples; it starts as the table passed in and is replaced when the image has a local
        /// table.
        /// </summary>
        private byte[] colorTable;
        private bool interlaced;

        private int minimumCodeSize;
        

        /// <summary>
        /// Palette index treated as transparent, or -1 for none.
        /// </summary>
        private int transparentColorIndex;
        /// <summary>
        /// Concatenated LZW sub-block payloads, without their length bytes.
        /// </summary>
        private PdfBlockStream imageData;
        internal GifDecoder(int frameIndex, int transparentColorIndex, byte[] colorTable)
        {
            this.frameIndex = frameIndex;
            this.transparentColorIndex = transparentColorIndex;
            this.colorTable = colorTable;

            imageData = new PdfBlockStream();
        }

        internal int Width
        {
            get { return width; }
        }

        internal int Height
        {
            get { return height; }
        }

        /// <summary>
        /// Returns false when the stream ends inside the local color table, the code size byte or a
        /// data sub-block.
        /// </summary>
        internal bool ReadImage(Stream stream)
        {
            ConnectionLayout reader = new ConnectionLayout(stream);
            left = reader.ExtractProcess();
            top = reader.ExtractProcess();
            width = reader.ExtractProcess();
            height = reader.ExtractProcess();

            // In the packed field, bit 0x80 flags a local color table and 0x40 flags interlacing.
            // The low three bits n give 2^(n+1) table entries, so 7 gives 256 entries and 768
            // bytes.
            byte packedFields = (byte)reader.SortGroup();
            bool hasLocalColorTable = ((packedFields & 0x80) == 0x80);

            int colorTableSize = 1 << ((packedFields & 0x07) + 1);
            if (hasLocalColorTable)
            {
                colorTable = new byte[3 * colorTableSize];
            }

            interlaced = ((packedFields & 0x40) == 0x40);

            if (hasLocalColorTable)
            {
                if (stream.Read(colorTable, 0, colorTable.Length) != colorTable.Length)
                {
                    return false;
                }
            }

            minimumCodeSize = stream.ReadByte();
            if (minimumCodeSize == -1)
            {
                return false;
            }

            // Data follows as sub-blocks, each a length byte of 1..255 and that many bytes, ended
            // by a zero length; a 255-byte buffer holds any of them. A -1 at end of stream also
            // ends the loop.
            int blockSize = stream.ReadByte();

            byte[] block = new byte[255];
            while (blockSize > 0)
            {
                if (stream.Read(block, 0, blockSize) == blockSize)
                {
                    imageData.Write(block, 0, blockSize);
                }
                else
                {
                    return false;
                }

                blockSize = stream.ReadByte();
            }

            // Rewound so DecodePixels reads from the first compressed byte.
            imageData.Position = 0;

            return true;
        }

        internal PdfCosStream CreateImage(bool flag)
        {
            PdfCosStream image = new PdfCosStream();
            image[PdfNames.Filter] = PdfNames.FlateDecode;
            image[PdfNames.Subtype] = PdfNames.Image;
            image[PdfNames.Width] = new PdfCosNumber(Width);
            image[PdfNames.Height] = new PdfCosNumber(Height);
            image[PdfNames.BitsPerComponent] = new PdfCosNumber(8);
            image.InternalStream = Filter.DisconnectDomain(DecodePixels());

            PdfCosArray mask;

            // A Mask array with the same index as both minimum and maximum hides exactly that one
            // palette entry.
            if (transparentColorIndex != -1)
            {
                mask = new PdfCosArray();
                mask.Add(new PdfCosNumber(transparentColorIndex));
                mask.Add(new PdfCosNumber(transparentColorIndex));
                image[PdfNames.Mask] = mask;
            }

            PdfCosStream colorTableStream = new PdfCosStream();
            colorTableStream[PdfNames.Filter] = PdfNames.FlateDecode;
            colorTableStream.InternalStream = Filter.DisconnectDomain(new MemoryStream(colorTable));

            PdfCosArray colorSpace = new PdfCosArray();
            colorSpace.Add(PdfNames.Indexed);
            colorSpace.Add(PdfNames.DeviceRGB);
            // The highest valid index is the entry count minus one, so a 768-byte table gives 255.
            colorSpace.Add(new PdfCosNumber(colorTable.Length / 3 - 1));
            colorSpace.Add(colorTableStream);

            image[PdfNames.ColorSpace] = colorSpace;

            return image;
        }

        /// <summary>
        /// Runs the LZW decoder, emitting width * height bytes unless the code stream ends or goes
        /// out of range first.
        /// </summary>
        private PdfStream DecodePixels()
        {
            PdfMemoryStream output = new PdfMemoryStream(width * height);
            int pixelCount = width * height;

            // With minimum code size 8, clear is 256, end is 257, the first free table slot is
            // 258, and codes start 9 bits wide.
            int codeSize = minimumCodeSize + 1;

            int clearCode = 1 << minimumCodeSize;

            int endCode = clearCode + 1;

            int nextCode = endCode + 1;

            int code = -1;

            int oldCode = -1;

            int codeMask = (1 << codeSize) - 1;

            int bitCount = 0;

            // prefix and suffix hold the 4096-entry code table, since 12 bits is the widest code.
            // pixelStack holds one code's expansion in reverse, with a spare slot for the extra
            // character in the code-equals-nextCode case.
            int[] prefix = new int[4096];

            int[] suffix = new int[4096];

            int[] pixelStack = new int[4097];

            int stackTop = 0;

            int pixelIndex = 0;

            int bitBuffer = 0;

            int firstChar = 0;

            int inCode = -1;

            // Root codes map to their own value.
            for (code = 0; code < clearCode; code++)
            {
                prefix[code] = 0;
                suffix[code] = (byte)code;
            }

            while (pixelIndex < pixelCount)
            {
                if (stackTop == 0)
                {
                    // Bits are fed in low-order first, one byte at a time, until a full code is
                    // available.
                    if (bitCount < codeSize)
                    {
                        bitBuffer += imageData.ReadByte() << bitCount;
                        bitCount += 8;
                        continue;
                    }

                    code = bitBuffer & codeMask;
                    bitBuffer >>= codeSize;
                    bitCount -= codeSize;

                    // A code beyond the next table slot, or the end code, stops decoding.
                    if (code > nextCode || code == endCode)
                    {
                        break;
                    }

                    // A clear code resets the code width and table size and forgets the previous
                    // code.
                    if (code == clearCode)
                    {
                        codeSize = minimumCodeSize + 1;
                        codeMask = (1 << codeSize) - 1;
                        nextCode = clearCode + 2;
                        oldCode = -1;
                        continue;
                    }

                    // The first code after a clear is a root, so it outputs itself and becomes
                    // both oldCode and firstChar.
                    if (oldCode == -1)
                    {
                        pixelStack[stackTop++] = suffix[code];
                        oldCode = code;
                        firstChar = code;
                        continue;
                    }

                    inCode = code;
                    // A code not yet in the table stands for the previous string plus its own
                    // first character. That character is pushed first, and the expansion restarts
                    // from oldCode.
                    if (code == nextCode)
                    {
                        pixelStack[stackTop++] = (byte)firstChar;
                        code = oldCode;
                    }

                    // Walks the prefix chain, pushing suffixes, until a root remains. The stack
                    // holds the string reversed, so popping below writes it in order.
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

                    pixelStack[stackTop++] = suffix[code];
                    // The new entry is oldCode's string plus firstChar; once 4096 entries exist,
                    // no more are added.
                    if (nextCode < 4096)
                    {
                        prefix[nextCode] = oldCode;
                        suffix[nextCode] = firstChar;
                        nextCode++;
                    }

                    // The code width grows by one when the next slot no longer fits, for example
                    // from 9 to 10 bits at slot 512, up to 12 bits.
                    if (nextCode == codeMask + 1 && nextCode < 4096)
                    {
                        codeSize++;
                        codeMask = (1 << codeSize) - 1;
                    }

                    oldCode = inCode;
                }

                // Each turn of the outer loop pops and writes one pixel.
                stackTop--;
                output.WriteByte((byte)pixelStack[stackTop]);

            }



            // Interlaced images store rows in four passes, starting at rows 0, 4, 2, 1 with steps
            // 8, 8, 4, 2. rowsInPass counts the rows a pass covers: height 10 gives 2, 1, 2 and 5,
            // meaning rows 0,8, then 4, then 2,6, then 1,3,5,7,9. Rows are copied in stored order
            // to their final place, then copied back into the array from output.Buffer.
            if (interlaced)
            {
                byte[] buffer = output.Buffer;
                
                byte[] deinterlaced = new byte[pixelCount];
                int[] passes = new int[8] { 0, 8, 4, 8, 2, 4, 1, 2 };
                int rowsInPass = 0;
                int sourceRow = 0;

                for (int pass = 0; pass < 4; pass++)
                {
                    rowsInPass = (height - passes[2 * pass] + passes[2 * pass + 1] - 1) / passes[2 * pass + 1];

                    for (pixelIndex = 0; pixelIndex < rowsInPass; pixelIndex++)
                    {
                        System.Buffer.BlockCopy(buffer, (sourceRow * width), deinterlaced, ((passes[(2 * pass)] + passes[(2 * pass) + 1] * pixelIndex) * width), width);
                        sourceRow++;
                    }
                }

                System.Buffer.BlockCopy(deinterlaced, 0, buffer, 0, pixelCount);

            }

            output.Position = 0;
            return output;
        }
    }
}
