/*
 * Decodes a PNG stream and turns it into a PDF image stream. DeployDatabase must run first. It
 * checks the signature, walks the chunks recording IHDR fields and the PLTE and tRNS bytes, and
 * concatenates all IDAT payloads. It then inflates and unfilters them into imageData as raw pixel
 * rows. EnableBookmark reads those fields and pixels to build the image dictionary, an Indexed
 * color space for palettes, and an 8-bit gray SMask from tRNS or from an alpha channel split off
 * by SplitAlpha. The chunk walk seeks past skipped chunks and CRCs, so input must be seekable.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
    class ImageSet
    {

        int width;
        int height;
        int bitDepth;
        /// <summary>
        /// PNG color type from IHDR: 0 gray, 2 RGB, 3 indexed, 4 gray with alpha, 6 RGB with alpha.
        /// </summary>
        int colorType;
        PdfBlockStream palette;
        PdfBlockStream transparency;

        /// <summary>
        /// Holds the concatenated compressed IDAT data during the chunk walk, then the decoded
        /// pixel rows.
        /// </summary>
        PdfBlockStream imageData;

        internal ImageSet()
        {
            imageData = new PdfBlockStream();
        }

        internal void DeployDatabase(Stream input)
        {
            byte[] buffer = new byte[1024];

            if (!OpenMemory(input))
            {
                throw new Mivoza.Pdf.Imaging.Png.PngDecodeException("Invalid PNG image, unknown PNG signature.");
            }

            // Decode parameters for the predictor step, where Predictor 15 selects PNG per-row
            // filters. The number object held in Columns is stored under the Colors key, so
            // setting Columns.Value later updates the dictionary. The real width goes under the
            // Columns key when IHDR is read.
            PdfCosDictionary Predictor = new PdfCosDictionary();
            Predictor[PdfNames.Predictor] = new PdfCosNumber(15);
            PdfCosNumber Columns = new PdfCosNumber(3);
            Predictor[PdfNames.Colors] = Columns;

            AddinLoader reader = new AddinLoader(input);

            int length = buffer.Length;
            int read = 0;
            int interlaceMethod = 0;

            bool done = true;
            int chunkLength;
            int chunkType;
            PdfBlockStream stream;
            while (done)
            {
                // Every chunk starts with a length and a type, and reading continues until IEND. A
                // type of 0 is treated as running out of chunks before IEND.
                chunkLength = reader.DeleteBuilder();
                chunkType = reader.DeleteBuilder();

                if (chunkLength < 0)
                {
                    throw new Mivoza.Pdf.Imaging.Png.PngDecodeException("Invalid PNG image, invalid chunk length.");
                }

                if (chunkType == 0)
                {
                    throw new Mivoza.Pdf.Imaging.Png.PngDecodeException("Invalid PNG image, missing IEND chunk.");
                }

                if (chunkType == TemplateStream.previousValues)
                {
                    done = false;
                }
                else
                {

                    switch (chunkType)
                    {
                        // Reads the 13 IHDR bytes through reader. The CRC skip below relies on
                        // these reads having consumed exactly those bytes from input.
                        case TemplateStream.addressPosition:
                            width = reader.DeleteBuilder();
                            Predictor[PdfNames.Columns] = new PdfCosNumber(width);
                            height = reader.DeleteBuilder();
                            bitDepth = reader.SortGroup();
                            Predictor[PdfNames.BitsPerComponent] = new PdfCosNumber(bitDepth);

                            colorType = reader.SortGroup();
                            // Samples per pixel for each color type, stored under Colors. An
                            // unlisted color type leaves the initial 3.
                            switch (colorType)
                            {
                                case 0:
                                    Columns.Value = 1;
                                    break;

                                case 3:
                                    Columns.Value = 1;
                                    break;

                                case 2:
                                    Columns.Value = 3;
                                    break;

                                case 4:
                                    Columns.Value = 2;
                                    break;

                                case 6:
                                    Columns.Value = 4;
                                    break;
                            }


                            int compressionMethod = reader.SortGroup();
                            int filterMethod = reader.SortGroup();
                            interlaceMethod = reader.SortGroup();
                            break;

                        case TemplateStream.activeWrapper:
                            palette = new PdfBlockStream();

                            CopyChunkData(input, buffer, chunkLength, palette);
                            break;

                        case TemplateStream.activeSyncObject:
                            stream = new PdfBlockStream();
                            // A short read here throws, rather than stopping quietly as
                            // CopyChunkData does. Several IDAT chunks are appended in order to
                            // form one compressed stream.
                            while (chunkLength > 0)
                            {
                                int l1 = Math.Min(chunkLength, buffer.Length);
                                int l2 = input.Read(buffer, 0, l1);
                                if (l2 != l1)
                                {
                                    throw new Mivoza.Pdf.Imaging.Png.PngDecodeException("Invalid PNG image, missing chunk data.");
                                }

                                stream.Write(buffer, 0, l1);
                                chunkLength -= l1;
                            }

                            stream.WriteTo(imageData);
                            break;

                        case TemplateStream.handlerLength:
                            transparency = new PdfBlockStream();
                            CopyChunkData(input, buffer, chunkLength, transparency);
                            break;

                        default:
                            input.Seek(chunkLength, SeekOrigin.Current);
                            break;
                    }

                    // Skips the four-byte CRC after every chunk without checking it.
                    long n = input.Seek(4, SeekOrigin.Current);
                }
            }

            imageData.Position = 0;
            // Filter.EnableBookmark produces decInput from the concatenated IDAT bytes. imageData
            // is then emptied and reused as the destination for the decoded rows.
            PdfBlockStream decInput = Filter.EnableBookmark(imageData);
            imageData.SetLength(0, false);

            if (interlaceMethod == 0)
            {
                Filter.OpenMemory(decInput, Predictor, imageData);
            }
            else
            {
                // Bytes per complete pixel, rounded up, for the interlaced decoder. For example,
                // 16-bit RGBA gives (16 × 4 + 7) / 8 = 8, and 4-bit indexed gives 1.
                int bytes = (bitDepth * (int)Columns.Value + 7) / 8;
                PdfBlockStream ii = Filter.DecodeInterlacedPng(decInput, width, height, bytes, imageData);
            }
        }

        /// <summary>
        /// Builds the image XObject dictionary from the state DeployDatabase left. The pixel data,
        /// palette and alpha streams are each compressed through Filter.DisconnectDomain and marked
        /// FlateDecode.
        /// </summary>
        internal Mivoza.Pdf.Core.Cos.PdfCosStream EnableBookmark()
        {
            Mivoza.Pdf.Core.Cos.PdfCosStream cs = new Mivoza.Pdf.Core.Cos.PdfCosStream();
            cs[PdfNames.Subtype] = PdfNames.Image;
            cs[PdfNames.Width] = new PdfCosNumber(width);
            cs[PdfNames.Height] = new PdfCosNumber(height);
            cs[PdfNames.BitsPerComponent] = new PdfCosNumber(bitDepth);

            imageData.Position = 0;
            PdfBlockStream alphaChannel = null;

            int n = colorType;
            switch (n)
            {
                case 0:
                    cs[PdfNames.ColorSpace] = PdfNames.DeviceGray;
                    break;
                case 2:
                    cs[PdfNames.ColorSpace] = PdfNames.DeviceRGB;
                    break;
                case 3:
                    Mivoza.Pdf.Core.Cos.PdfCosStream cs1 = new Mivoza.Pdf.Core.Cos.PdfCosStream();
                    cs1.InternalStream = Filter.DisconnectDomain(palette);
                    cs1[PdfNames.Filter] = PdfNames.FlateDecode;

                    Mivoza.Pdf.Core.Cos.PdfCosArray ca = new Mivoza.Pdf.Core.Cos.PdfCosArray();
                    ca.Add(PdfNames.Indexed);
                    ca.Add(PdfNames.DeviceRGB);
                    // The Indexed hival is the highest palette index. A 16-entry palette is 48
                    // bytes, giving 48 / 3 - 1 = 15.
                    ca.Add(new PdfCosNumber(palette.Length / 3 - 1));
                    ca.Add(cs1);

                    cs[PdfNames.ColorSpace] = ca;

                    // Palette transparency becomes one alpha byte per pixel by looking up each
                    // pixel's index in tRNS, and indices past its end get 255 (opaque). Bit depths
                    // other than 4 and 8 write nothing here, so no SMask is added.
                    if (transparency != null)
                    {
                        alphaChannel = new PdfBlockStream();

                        byte[] alpha = transparency.ToArray();

                        switch (bitDepth)
                        {
                            case 4:
                                // Two pixels per byte, high nibble first, with the last low nibble
                                // of an odd-width row as padding. With width 5, x runs 0, 2, 4,
                                // and at x = 4 the continue skips the padding, giving 5 alpha
                                // bytes per row.
                                for (int y = 0; y < height; y++)
                                for (int x = 0; x < width; x += 2)
                                {
                                    int d = imageData.ReadByte();
                                    int index = d >> 4 & 15;

                                    if (index >= 0 && index < alpha.Length)
                                    {
                                        alphaChannel.WriteByte(alpha[index]);
                                    }
                                    else
                                    {
                                        alphaChannel.WriteByte(255);
                                    }

                                    if (x + 1 >= width) continue;
                                    index = d & 15;

                                    if (index >= 0 && index < alpha.Length)
                                    {
                                        alphaChannel.WriteByte(alpha[index]);
                                    }
                                    else
                                    {
                                        alphaChannel.WriteByte(255);
                                    }
                                }
                                break;

                            case 8:
                                for (int y = 0; y < width * height; y++)
                                {
                                    int index = imageData.ReadByte();
                                    if (index >= 0 && index < alpha.Length)
                                    {
                                        alphaChannel.WriteByte(alpha[index]);
                                    }
                                    else
                                    {
                                        alphaChannel.WriteByte(255);
                                    }
                                }
                                break;
                        }

                        // Both streams are rewound because the lookup loop consumed imageData,
                        // which is compressed next.
                        alphaChannel.Position = 0;
                        imageData.Position = 0;
                    }
                    break;
                case 4:
                    alphaChannel = new PdfBlockStream();
                    imageData = SplitAlpha(imageData, alphaChannel);
                    cs[PdfNames.ColorSpace] = PdfNames.DeviceGray;
                    break;
                case 6:
                    alphaChannel = new PdfBlockStream();
                    imageData = SplitAlpha(imageData, alphaChannel);
                    cs[PdfNames.ColorSpace] = PdfNames.DeviceRGB;
                    break;
            }


            cs[PdfNames.Filter] = PdfNames.FlateDecode;
            cs.InternalStream = Filter.DisconnectDomain(imageData);

            // An empty alpha stream means there is no transparency: either none was given, or
            // SplitAlpha truncated a fully opaque channel. In that case no SMask is attached.
            if (alphaChannel != null && alphaChannel.Length > 0)
            {
                Mivoza.Pdf.Core.Cos.PdfCosStream g = new Mivoza.Pdf.Core.Cos.PdfCosStream();
                g[PdfNames.Width] = new PdfCosNumber(width);
                g[PdfNames.Height] = new PdfCosNumber(height);
                g[PdfNames.BitsPerComponent] = new PdfCosNumber(8);
                g[PdfNames.Filter] = PdfNames.FlateDecode;
                g[PdfNames.Subtype] = PdfNames.Image;
                g[PdfNames.ColorSpace] = PdfNames.DeviceGray;
                g.InternalStream = Filter.DisconnectDomain(alphaChannel);

                cs[PdfNames.SMask] = g;
            }

            return cs;
        }

        /// <summary>
        /// Walks decoded rows holding samples + 1 values per pixel and copies only the color
        /// samples into dst. When alphaOutput is given, it also writes one alpha byte per pixel.
        /// For example, 8-bit RGBA at width 2 gives cs = 8 and es = 6; pixel 1 copies bytes 4..6 to
        /// 3..5 and takes alpha from byte 7. For 16-bit data only the high alpha byte is kept,
        /// matching the 8-bit SMask.
        /// </summary>
        PdfBlockStream SplitAlpha(Stream input, Stream alphaOutput)
        {
            PdfBlockStream _stream = new PdfBlockStream();

            bool hasAlpha = false;

            int samples = (colorType == 4) ? 1 : 3;
            int cs = ((samples + 1) * width * bitDepth / 8);
            int es = (samples * width * bitDepth / 8);

            byte[] src = new byte[cs];
            byte[] dst = new byte[es];

            byte alpha = (byte)255;

            while (input.Read(src, 0, src.Length) > 0)
            {
                for (int x = 0; x < width; x++)
                {
                    Array.Copy(src, x * (samples + 1) * bitDepth / 8, dst, x * samples * bitDepth / 8, samples * bitDepth / 8);
                }

                if (alphaOutput != null)
                {
                    for (int x = 0; x < width; x++)
                    {
                        switch (bitDepth)
                        {
                            case 8:
                                alpha = src[x * (samples + 1) + samples];
                                break;

                            case 16:
                                byte msb = src[x * (samples + 1) * 16 / 8 + samples * 16 / 8];
                                byte lsb = src[x * (samples + 1) * 16 / 8 + samples * 16 / 8 + 1];
                                alpha = msb;
                                break;
                        }

                        alphaOutput.WriteByte(alpha);
                        if (alpha != 255)
                        {
                            hasAlpha = true;
                        }
                    }
                }

                _stream.Write(dst, 0, dst.Length);

            }

            // If every alpha byte was 255, the alpha output is truncated, which makes
            // EnableBookmark omit the SMask.
            if (!hasAlpha)
            {
                alphaOutput.SetLength(0);
            }

            _stream.Position = 0;
            return _stream;
        }

        /// <summary>
        /// Copies up to chunkLength bytes. At end of stream it stops early without error.
        /// </summary>
        private static void CopyChunkData(Stream input, byte[] buffer, int chunkLength, Stream output)
        {
            while (chunkLength > 0)
            {
                int count = input.Read(buffer, 0, Math.Min(chunkLength, buffer.Length));
                if (count <= 0)
                {
                    break;
                }

                output.Write(buffer, 0, count);
                chunkLength -= count;
            }
        }

        /// <summary>
        /// Compares the eight bytes read against the PNG file signature. The bytes are consumed
        /// either way.
        /// </summary>
        internal static bool OpenMemory(Stream input)
        {
            byte[] sig = new byte[8];
            int n = input.Read(sig, 0, 8);

            if (sig[0] == (byte)137)
            {
                if (sig[1] == 80 && sig[2] == 78 && sig[3] == 71 && sig[4] == 13 && sig[5] == 10 && sig[6] == 26 && sig[7] == 10)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
