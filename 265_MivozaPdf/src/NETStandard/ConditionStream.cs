/*
 * Decodes an uncompressed bitmap from a stream into raw pixel rows and builds a PDF image XObject
 * from them. ReadBmp checks the header and reads a palette for 1, 4 and 8 bits per pixel. It then
 * copies each row into blockStream from top to bottom, dropping the 4-byte row padding and turning
 * BGR or 5-5-5 pixels into RGB bytes. For 32 bits per pixel it also collects alpha into
 * descReader. BuildImageXObject must run after ReadBmp: it rewinds those streams, picks a color
 * space from bitsPerPixel and attaches an SMask only when alpha was gathered.
 */
namespace Mivoza.Pdf.NetStandard
{
    using System;
    using System.IO;
    using Core;
    using Core.Cos;
    using Core.Filters;
    using Graphics;
    using Imaging.Bmp;


    internal class ConditionStream{
		
		/// <summary>
		/// Pixel width from the info header; it is checked to be positive before any row is read.
		/// </summary>
		private int witdh;
        /// <summary>
        /// Always stored positive; a negative header value is flipped and only marks the rows as
        /// stored top-down.
        /// </summary>
        private int height;
        private int bitsPerPixel;
        /// <summary>
        /// Palette as packed RGB triples, 3 bytes per entry; it is filled only for 1, 4 and 8 bits
        /// per pixel and stays null otherwise.
        /// </summary>
        private byte[] colorPalette;
        /// <summary>
        /// Receives the unpadded rows in top-to-bottom order; 1, 4 and 8 bpp rows keep their packed
        /// palette indices, while 16, 24 and 32 bpp rows become 3 bytes per pixel.
        /// </summary>
        private PdfBlockStream blockStream;
        /// <summary>
        /// One alpha byte per pixel, with rows in the same order as blockStream; it stays null
        /// unless the image has 32 bits per pixel.
        /// </summary>
        private PdfBlockStream descReader;

		internal ConditionStream(){
			
			blockStream = new PdfBlockStream();
            
        }

		/// <summary>
		/// Header fields are read strictly in file order, so each read depends on the ones before
		/// it, and the stream must support Length and Seek. A bit depth outside 1, 4, 8, 16, 24 and
		/// 32 passes the checks but writes no pixels.
		/// </summary>
		internal void ReadBmp(Stream stream){
			
			BinaryReader binaryReader = new BinaryReader(stream);
            
            // 0x4D42 is the bytes 'B' and 'M' read as a little-endian Int16.
            if (binaryReader.ReadInt16() != 0x4D42)
            {
                throw new BmpDecodeException("Invalid bitmap image.");
            }

            // Skips the 4-byte file size and 4 reserved bytes to reach the pixel data offset.
            binaryReader.ReadBytes(8);

            int pixelArrayOffset = binaryReader.ReadInt32();

            // The info header size; width and height follow directly.
            int headerSize = binaryReader.ReadInt32();

            this.witdh = binaryReader.ReadInt32();

            this.height = binaryReader.ReadInt32();

            // A negative height means the first stored row is the top of the image.
            bool isTopDown = this.height < 0;

            if (isTopDown)
            {
                this.height = -this.height;
            }

            if (this.witdh <= 0 || this.height <= 0)
            {
                throw new BmpDecodeException("Invalid bitmap image.");
            }

            // The offset must lie inside the stream, because all row positions below are computed
            // from it.
            if (pixelArrayOffset < 0 || pixelArrayOffset > stream.Length)
            {
                throw new BmpDecodeException("Invalid bitmap image.");
            }

            long pixelDataLength = stream.Length - pixelArrayOffset;

            // A first rough bound of one byte per row; the exact size check follows once
            // bitsPerPixel is known.
            if (this.height > pixelDataLength)
            {
                throw new BmpDecodeException("Invalid bitmap image.");
            }

            // rowOrder[i] is the stored row that becomes output row i. For a bottom-up image of
            // height 3 it is {2, 1, 0}, so the last stored row is written first.
            int[] rowOrder = new int[this.height];

            if (isTopDown)
            {
                for (int i = 0; i < this.height; i++)
                {
                    rowOrder[i] = i;
                }
            }
            else
            {
                for (int i = 0; i < this.height; i++)
                {
                    rowOrder[i] = (this.height - i) - 1;
                }
            }

            // This 16-bit field is read only to keep the reader in step and is then ignored; the
            // next one holds the bits per pixel.
            short bitsCount = binaryReader.ReadInt16();

            this.bitsPerPixel = binaryReader.ReadInt16();

            // Skips the rest of the info header (at least 40 bytes), so the palette read below
            // starts right after it.
            byte[] colorData = binaryReader.ReadBytes(Math.Max(headerSize - 16, 24));

            // Stored row length rounded up to a multiple of 4 bytes, computed in long. Example:
            // width 10 at 24 bpp gives (240 + 31) / 32 * 4 = 32 bytes, which is 30 pixel bytes
            // plus 2 bytes of padding.
            long rowBytes = ((long)this.witdh * this.bitsPerPixel + 31) / 32 * 4;

            // Rejects files whose pixel area is shorter than height full rows.
            if (rowBytes * this.height > pixelDataLength)
            {
                throw new BmpDecodeException("Invalid bitmap image.");
            }

            if (bitsPerPixel == 1 || bitsPerPixel == 4 || bitsPerPixel == 8)
            {
                // The table has 2^bpp entries, e.g. 256 for 8 bpp; each entry takes 4 bytes in the
                // file but only 3 here.
                int colorsCount = (int)Math.Pow(2, bitsPerPixel);

                colorPalette = new byte[3 * colorsCount];

                // Entries are stored as B, G, R, reserved; the indexed writes reverse them into R,
                // G, B.
                for (int index = 0; index < colorsCount; index++)
                {
                    colorPalette[(3 * index) + 2] = binaryReader.ReadByte(); //B
                    colorPalette[(3 * index) + 1] = binaryReader.ReadByte(); //G
                    colorPalette[(3 * index) + 0] = binaryReader.ReadByte(); //R
                    byte reserved = binaryReader.ReadByte(); //Reserved
                }
            }

            stream.Seek(pixelArrayOffset, SeekOrigin.Begin);

            switch (this.bitsPerPixel)
            {
                case 1:
                    {
                        // Eight pixels per byte: width 10 gives 2 bytes, padded to 4 in the file,
                        // and only the first 2 are copied out.
                        int canvasWidth = (this.witdh + 7) / 8;

                        int bitsShiftCount = canvasWidth;

                        bool isEdgeBorder4Pstk = canvasWidth % 4 != 0;

                        if (isEdgeBorder4Pstk)
                        {
                            canvasWidth = canvasWidth + (4 - canvasWidth % 4);
                        }

                        byte[] canvasData = new byte[canvasWidth];

                        foreach (int rowIndex in rowOrder)
                        {
                            // Each row is reached by an absolute seek from pixelArrayOffset, so
                            // rows can be visited in rowOrder whatever their storage direction.
                            long offset = stream.Seek(pixelArrayOffset + (rowIndex * canvasWidth), SeekOrigin.Begin);

                            int bytesCount = stream.Read(canvasData, 0, canvasWidth);

                            this.blockStream.Write(canvasData, 0, bitsShiftCount);
                        }
                    }
                    break;
                case 4:
                    {
                        // Two pixels per byte: width 5 gives 3 bytes, padded to 4 when stored.
                        int canvasWidth = (this.witdh + 1) / 2;

                        int bitsShiftCount = canvasWidth;

                        if (canvasWidth % 4 != 0)
                        {
                            canvasWidth = canvasWidth + (4 - canvasWidth % 4);
                        }

                        byte[] canvasData = new byte[canvasWidth];

                        int offset2 = (this.witdh + 1) / 2;

                        foreach (int num2 in rowOrder)
                        {
                            long offset3 = stream.Seek(pixelArrayOffset + (num2 * canvasWidth), SeekOrigin.Begin);

                            int bytesCount = stream.Read(canvasData, 0, canvasWidth);

                            this.blockStream.Write(canvasData, 0, bitsShiftCount);
                        }
                    }
                    break;
                case 8:
                    {
                        // One palette index per pixel, so the unpadded row length equals the
                        // width.
                        int canvasWidth = this.witdh;

                        int bitsShiftCount = this.witdh;

                        bool edgeBorderColorPalette = canvasWidth % 4 != 0;

                        if (edgeBorderColorPalette)
                        {
                            canvasWidth = canvasWidth + (4 - canvasWidth % 4);
                        }

                        byte[] canvasData = new byte[canvasWidth];

                        foreach (int num9 in rowOrder)
                        {
                            long offset4 = stream.Seek(pixelArrayOffset + (num9 * canvasWidth), SeekOrigin.Begin);

                            int bytesCount = stream.Read(canvasData, 0, canvasWidth);

                            this.blockStream.Write(canvasData, 0, bitsShiftCount);
                        }
                    }
                    break;
                case 24:
                    {
                        // The stored row is 3 bytes per pixel padded to 4; the output buffer holds
                        // just 3 * width bytes.
                        int canvasWidth = 3 * this.witdh;
                        if (canvasWidth % 4 != 0)
                        {
                            canvasWidth = canvasWidth + (4 - canvasWidth % 4);
                        }
                        byte[] canvasData = new byte[canvasWidth];

                        byte[] buffer = new byte[3 * this.witdh];

                        foreach (int rowIndex in rowOrder)
                        {
                            long offset = stream.Seek(pixelArrayOffset + (rowIndex * canvasWidth), SeekOrigin.Begin);

                            int bytesCount = stream.Read(canvasData, 0, canvasWidth);

                            // Swaps each pixel's stored B, G, R order into R, G, B.
                            for (int widthIndex = 0; widthIndex < this.witdh; widthIndex++)
                            {
                                int widthPos = widthIndex * 3;

                                int writePos = widthIndex * 3;

                                buffer[writePos + 2] = canvasData[widthPos + 0]; // B
                                buffer[writePos + 1] = canvasData[widthPos + 1]; // G
                                buffer[writePos + 0] = canvasData[widthPos + 2]; // R
                            }

                            this.blockStream.Write(buffer, 0, buffer.Length);
                        }
                    }
                    break;
                case 16:
                    {
                        // Two bytes per pixel padded to 4; each pixel expands to 3 output bytes.
                        int canvasWidth = 2 * this.witdh;
                        if (canvasWidth % 4 != 0)
                        {
                            canvasWidth = canvasWidth + (4 - canvasWidth % 4);
                        }
                        byte[] canvasData = new byte[canvasWidth];

                        byte[] buffer = new byte[3 * this.witdh];

                        foreach (int rowIndex in rowOrder)
                        {
                            long offset = stream.Seek(pixelArrayOffset + (rowIndex * canvasWidth), SeekOrigin.Begin);

                            int bytesCount = stream.Read(canvasData, 0, canvasWidth);
                            
                            for (int widthIndex = 0; widthIndex < this.witdh; widthIndex++)
                            {
                                int widthPos = widthIndex * 2;

                                int writePos = widthIndex * 3;

                                // The little-endian 16-bit pixel holds 5 bits each of red (bits
                                // 10-14), green (5-9) and blue (0-4); bit 15 is ignored.
                                int pixelData = canvasData[widthPos + 0] + (canvasData[widthPos + 1] * 256);

                                // Each 5-bit value is scaled from 0..31 to 0..255 with truncation:
                                // 31 gives 255 and 16 gives 131.
                                buffer[writePos + 0] = (byte)(((pixelData & 0x7C00) >> 10) / 31.0f * 0xFF);

                                buffer[writePos + 1] = (byte)(((pixelData & 0x3E0) >> 5) / 31.0f * 0xFF);

                                buffer[writePos + 2] = (byte)((pixelData & 0x1F) / 31.0f * 0xFF);
                            }

                            this.blockStream.Write(buffer, 0, buffer.Length);
                        }
                    }
                    break;
                case 32:
                    {
                        // Created only for 32 bpp; BuildImageXObject adds an SMask only when this is
                        // non-null.
                        this.descReader = new PdfBlockStream();

                        // Four bytes per pixel is always a multiple of 4, so this case has no
                        // padding step.
                        int canvasWidth = 4 * this.witdh;

                        byte[] canvasData = new byte[canvasWidth];

                        byte[] buffer = new byte[3 * this.witdh];

                        byte[] alphaData = new byte[this.witdh];

                        foreach (int rowIndex in rowOrder)
                        {
                            long offset = stream.Seek(pixelArrayOffset + (rowIndex * canvasWidth), SeekOrigin.Begin);

                            int bytesCount = stream.Read(canvasData, 0, canvasWidth);

                            for (int widthIndex = 0; widthIndex < this.witdh; widthIndex++)
                            {
                                int widthPos = widthIndex * 4;

                                int writePos = widthIndex * 3;

                                buffer[writePos + 0] = canvasData[widthPos + 2]; // R
                                buffer[writePos + 1] = canvasData[widthPos + 1]; // G
                                buffer[writePos + 2] = canvasData[widthPos + 0]; // B

                                alphaData[widthIndex] = canvasData[widthPos + 3]; // alpha
                            }

                            this.blockStream.Write(buffer, 0, buffer.Length);

                            this.descReader.Write(alphaData, 0, alphaData.Length);
                        }
                    }
                    break;
            }
		}
		
		/// <summary>
		/// Builds the PDF image XObject from the data read by ReadBmp, so it must be
		/// called after that method. Other bpp values get no ColorSpace entry.
		/// </summary>
		internal PdfCosStream BuildImageXObject(){
			
			PdfCosStream stream = new PdfCosStream();

            stream[PdfNames.Subtype] = PdfNames.Image;

            stream[PdfNames.Width] = new PdfCosNumber(this.witdh);

            stream[PdfNames.Height] = new PdfCosNumber(this.height);

            // Depths above 8 have already been written as 8-bit RGB, the 16 bpp case by expansion,
            // so they report 8; palette depths keep 1, 4 or 8.
            stream[PdfNames.BitsPerComponent] = new PdfCosNumber(this.bitsPerPixel > 8 ? 8 : this.bitsPerPixel);

            // Rewinds the stream that ReadBmp left at its end, so the whole pixel data is passed
            // on below.
            this.blockStream.Position = 0;

            switch (this.bitsPerPixel)
            {
                case 1:
                    {
                        PdfCosArray colorSpaceArray = new PdfCosArray();

                        colorSpaceArray.Add(PdfNames.Indexed);

                        colorSpaceArray.Add(PdfNames.DeviceRGB);

                        // A highest palette index of 1 means two colors; the table is the 6-byte
                        // RGB palette.
                        colorSpaceArray.Add(new PdfCosNumber(1));

                        colorSpaceArray.Add(new PdfCosBinaryString(this.colorPalette));

                        stream[PdfNames.ColorSpace] = colorSpaceArray;
                    }
                    break;
                case 4:
                {
                    PdfIndexedColorSpace colorSpace = new PdfIndexedColorSpace();

                    colorSpace.BaseColorSpace = new PdfRgbColorSpace();

                    colorSpace.ColorCount = 16;

                    colorSpace.ColorTable = this.colorPalette;
                                
                    stream[PdfNames.ColorSpace] = colorSpace.CosObject;
                    }
                    break;
                case 8:
                {
                    PdfIndexedColorSpace colorSpace = new PdfIndexedColorSpace();

                    colorSpace.BaseColorSpace = new PdfRgbColorSpace();

                    colorSpace.ColorCount = 256;

                    colorSpace.ColorTable = this.colorPalette;
                                
                    stream[PdfNames.ColorSpace] = colorSpace.CosObject;
                    }
                break;
                case 16:
                {
                    stream[PdfNames.ColorSpace] = PdfNames.DeviceRGB;
                }
                break;
                case 24:
                {
                    stream[PdfNames.ColorSpace] = PdfNames.DeviceRGB;
                }
                break;
                case 32:
                {
                    stream[PdfNames.ColorSpace] = PdfNames.DeviceRGB;
                }
                break;
            }

            // The FlateDecode entry and the data returned by Filter.RemoveFunction are set
            // together; the alpha mask below gets the same pairing.
            stream[PdfNames.Filter] = PdfNames.FlateDecode;

            stream.InternalStream = Filter.RemoveFunction(this.blockStream);

            // Alpha becomes a separate 8-bit DeviceGray image of the same size, referenced from
            // the color image as its soft mask.
            if (this.descReader != null)
            {
                PdfCosStream sModel = new PdfCosStream();

                sModel[PdfNames.Width] = new PdfCosNumber(this.witdh);

                sModel[PdfNames.Height] = new PdfCosNumber(this.height);

                sModel[PdfNames.BitsPerComponent] = new PdfCosNumber(8);

                sModel[PdfNames.Subtype] = PdfNames.Image;
                sModel[PdfNames.ColorSpace] = PdfNames.DeviceGray;
                sModel[PdfNames.Filter] = PdfNames.FlateDecode;

                // Rewound for the same reason as blockStream above.
                this.descReader.Position = 0;

                sModel.InternalStream = Filter.RemoveFunction(this.descReader);

                stream[PdfNames.SMask] = sModel;
            }

            return stream;

        }
		
		/// <summary>
		/// Returns true only when the first two bytes match the bitmap signature "BM". The stream
		/// advances by up to 8 bytes, and a short read is compared against zero bytes.
		/// </summary>
		internal static bool IsBmp(Stream stream){

            byte[] pngHeader = new byte[8];

            int headerSize = stream.Read(pngHeader, 0, 8);

            if (pngHeader[0] == 0x42 && pngHeader[1] == 0x4D)
            {
                return true;
            }

            return false;

        }

	}

}
