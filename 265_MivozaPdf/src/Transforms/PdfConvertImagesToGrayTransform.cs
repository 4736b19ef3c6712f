/*
 * Converts color image XObjects drawn by a page's content stream to grayscale, replacing them in
 * the resource dictionary. TransformOperator receives every content operator and writes each one
 * back unchanged. For an image-drawing operator, it first looks up the named XObject stream
 * through the /Resources and /XObject dictionaries of Context.ContentStreamContainer.
 * ConvertToGray then chooses a converter from the decoded image's color space type, and each
 * converter builds a new PdfCosStream that declares /FlateDecode. Images in RGB-like spaces, and
 * 8-bit images in other spaces, become one gray byte per pixel, weighted 0.21, 0.72 and 0.07.
 * Indexed images keep their index data and get a gray palette instead.
 */
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Imaging;
using System.Collections.Generic;

namespace Mivoza.Pdf.Transforms
{
    /// <summary>
    /// Represents page transform that converts the color images displayed by the page content to grayscale images.
    /// </summary>
    public partial class PdfConvertImagesToGrayTransform : PdfPageTransform
    {
        /// <summary>
        /// Initializes new instance of PdfConvertImagesToGrayTransform class.
        /// </summary>
        public PdfConvertImagesToGrayTransform()
        {
        }

        /// <summary>
        /// Represents transform operation.
        /// </summary>
        /// <param name="input">Specifies input PdfContentStreamOperator to transform.</param>
        /// <param name="output">Specifies output to write PdfContentStreamOperator that will replace input.</param>
        protected override void TransformOperator(PdfContentStreamOperator input, List<PdfContentStreamOperator> output)
        {
            // Only image-display operators can lead to a conversion. Every operator is still added
            // to output at the end, so the operator sequence itself is not changed.
            PdfDisplayImageXObjectOperator imageOp = input as PdfDisplayImageXObjectOperator;
            if (imageOp != null)
            {
                PdfCosDictionary resources = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
                if (resources != null)
                {
                    PdfCosDictionary xobjects = resources[PdfNames.XObject] as PdfCosDictionary;
                    if (xobjects != null)
                    {
                        PdfCosStream imageStream = xobjects[imageOp.ImageID] as PdfCosStream;
                        if (imageStream != null)
                        {
                            // Images whose /ColorSpace reads back as "" or as /DeviceGray are left
                            // as they are.
                            string colorSpaceID = imageStream.DeployRegistry("/ColorSpace", "");
                            if (colorSpaceID != "" && colorSpaceID != "/DeviceGray")
                            {
                                PdfVisualImage image = PdfImageDecoder.AllocatePath(imageStream);
                                PdfCosStream imageStreamElab = ConvertToGray(image);
                                // The replacement is stored under the same ImageID in the shared
                                // XObject dictionary, so later operators that draw this name use
                                // the converted stream.
                                xobjects[imageOp.ImageID] = imageStreamElab;
                            }
                        }
                    }
                }
            }

            output.Add(input);
        }

        private PdfCosStream ConvertToGray(PdfVisualImage image)
        {
            PdfCosStream output = null;
            // Rgb and CalRgb take the same path. Any type not tested here goes to
            // ConvertOtherImageToGray, which relies on the color space's own conversion to RGB.
            if (image.ColorSpace.Type == PdfColorSpaceType.Rgb || image.ColorSpace.Type == PdfColorSpaceType.CalRgb)
            {
                output = ConvertRgbImageToGray(image);
            }
            else if (image.ColorSpace.Type == PdfColorSpaceType.CalGray)
            {
                // CalGray samples already have one gray channel, so the decoded data are copied as
                // they are and only the color space name changes. No /BitsPerComponent is set
                // because the sample size stays the same.
                output = new PdfCosStream(image.CosStream.RemoveActivator);
                output[PdfNames.Filter] = PdfNames.FlateDecode;
                output[PdfNames.ColorSpace] = PdfNames.DeviceGray;
                output.InternalStream = Filter.DisconnectDomain(image.ImageStream);
            }
            else if (image.ColorSpace.Type == PdfColorSpaceType.Indexed)
            {
                output = ConvertIndexedImageToGray(image);
            }
            else
            {
                output = ConvertOtherImageToGray(image);
            }

            return output;
        }

        private PdfCosStream ConvertRgbImageToGray(PdfVisualImage image)
        {
            PdfBlockStream bitmap = new PdfBlockStream();
            if (image.BitsPerComponent == 8)
            {
                byte[] rgb = new byte[3];
                while (image.ImageStream.Read(rgb, 0, 3) == 3)
                {
                    // The weights sum to 1.0, and adding 0.5 rounds before the cast truncates. For
                    // example, (255,0,0) gives 53.55 + 0.5, which becomes 54, and white gives
                    // 255.5, which becomes 255, so the value always fits a byte. The loop ends at
                    // the first read shorter than three bytes.
                    byte gray = (byte)(0.21 * rgb[0] + 0.72 * rgb[1] + 0.07 * rgb[2] + 0.5);
                    bitmap.WriteByte(gray);
                }
            }
            else if (image.BitsPerComponent == 4)
            {
                // At 4 bits, three nibbles make one pixel, so two pixels use three bytes. The
                // first pixel reads two bytes and keeps the second one in readBuffer. The second
                // pixel takes the low nibble of that saved byte and reads one more byte for g and
                // b.
                bool highNibble = true;
                byte readBuffer = 0;
                byte r = 0;
                byte g = 0;
                byte b = 0;
                for (int y = 0; y < image.Height; y++)
                {
                    // Rows start on a byte boundary, so the nibble position resets for each row.
                    // With an odd width, a row's last pixel reads two bytes and leaves the low
                    // nibble of the second unused.
                    highNibble = true;

                    for (int x = 0; x < image.Width; x++)
                    {
                        if (highNibble)
                        {
                            byte readBuffer0 = (byte)image.ImageStream.ReadByte();
                            readBuffer = (byte)image.ImageStream.ReadByte();
                            // Each nibble moves into the high four bits and the low four bits are
                            // set, so nibble n becomes 16n+15. For example, 0x3 becomes 63 and 0xF
                            // becomes 255. The byte cast drops any bits shifted above eight.
                            r = (byte)(readBuffer0 | 0x0f);
                            g = (byte)((readBuffer0 << 4) | 0x0f);
                            b = (byte)(readBuffer | 0x0f);
                        }
                        else
                        {
                            byte readBuffer0 = (byte)image.ImageStream.ReadByte();
                            r = (byte)((readBuffer << 4) | 0x0f);
                            g = (byte)(readBuffer0 | 0x0f);
                            b = (byte)((readBuffer0 << 4) | 0x0f);
                        }

                        byte gray = (byte)(0.21 * r + 0.72 * g + 0.07 * b + 0.5);
                        bitmap.WriteByte(gray);
                        highNibble = !highNibble;
                    }
                }
            }

            // Rewinding lets the filter read the gray bytes from the start. /BitsPerComponent is
            // set to 8 because one byte is written per pixel, even for 4-bit input.
            bitmap.Position = 0;
            return new PdfCosStream(image.CosStream.RemoveActivator)
            {
                [PdfNames.Filter] = PdfNames.FlateDecode,
                [PdfNames.ColorSpace] = PdfNames.DeviceGray,
                [PdfNames.BitsPerComponent] = new PdfCosNumber(8d),
                InternalStream = Filter.DisconnectDomain(bitmap)
            };
        }

        private PdfCosStream ConvertIndexedImageToGray(PdfVisualImage image)
        {
            (image.ColorSpace as PdfIndexedColorSpace).Init();
            // RgbColorTable holds three bytes per palette entry, so its length divided by three
            // gives the entry count. Each entry is weighted like an RGB pixel; for example,
            // (0,0,255) gives 17.85 + 0.5, which becomes 18.
            byte[] colorTable = (image.ColorSpace as PdfIndexedColorSpace).RgbColorTable;
            byte[] newColorTable = new byte[colorTable.Length / 3];
            int i;
            for (i = 0; i < newColorTable.Length; i++)
            {
                newColorTable[i] = (byte)(0.21 * colorTable[3 * i] + 0.72 * colorTable[3 * i + 1] + 0.07 * colorTable[3 * i + 2] + 0.5);
            }

            PdfIndexedColorSpace colorSpace = new PdfIndexedColorSpace();
            colorSpace.BaseColorSpace = new PdfGrayColorSpace();
            colorSpace.ColorCount = newColorTable.Length;
            colorSpace.ColorTable = newColorTable;
            // The samples still index the same number of entries, so the image data are copied
            // unchanged. Only /ColorSpace is replaced, with an indexed space built on gray.
            return new PdfCosStream(image.CosStream.RemoveActivator)
            {
                [PdfNames.Filter] = PdfNames.FlateDecode,
                [PdfNames.ColorSpace] = colorSpace.CosColorSpace,
                InternalStream = Filter.DisconnectDomain(image.ImageStream)
            };
        }

        private PdfCosStream ConvertOtherImageToGray(PdfVisualImage image)
        {
            PdfBlockStream bitmap = new PdfBlockStream();
            // Only 8-bit samples are converted. componentCount, taken from the color space, sets
            // how many bytes make one pixel.
            int componentCount = image.ColorSpace.ColorComponentCount;
            if (image.BitsPerComponent == 8)
            {
                double[] colorValues = new double[componentCount];
                // workBuffer is used twice for each pixel. First it receives the raw components,
                // which are scaled to 0..1 into colorValues (for example, 128 becomes about
                // 0.502). Then ConvertToRgb writes the RGB result into its first slots, and those
                // are weighted like the RGB path. The loop stops at the first read shorter than
                // one pixel.
                while (image.ImageStream.Read(workBuffer, 0, componentCount) == componentCount)
                {
                    int i;
                    for (i = 0; i < componentCount; i++)
                    {
                        colorValues[i] = (double)workBuffer[i] / 255;
                    }

                    image.ColorSpace.ConvertToRgb(colorValues, 0, workBuffer, 0);
                    byte gray = (byte)(0.21 * workBuffer[0] + 0.72 * workBuffer[1] + 0.07 * workBuffer[2] + 0.5);
                    bitmap.WriteByte(gray);
                }
            }

            // The stream is rewound so the filter reads from the start. The output again holds one
            // 8-bit gray byte per pixel.
            bitmap.Position = 0;
            return new PdfCosStream(image.CosStream.RemoveActivator)
            {
                [PdfNames.Filter] = PdfNames.FlateDecode,
                [PdfNames.ColorSpace] = PdfNames.DeviceGray,
                [PdfNames.BitsPerComponent] = new PdfCosNumber(8d),
                InternalStream = Filter.DisconnectDomain(bitmap)
            };
        }
    }
}
