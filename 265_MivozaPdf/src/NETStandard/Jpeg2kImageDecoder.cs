/*
 * Decodes JPEG 2000 images through the BitMiracle.Jpeg2k library, either reporting only their size
 * and component count or writing interleaved 8-bit samples into a PdfImageStream. Decode may drop
 * a trailing component when colorTransformChannels is set. It resizes the target's strips when the
 * caller's width and height do not match the image, then copies every component's pixels into the
 * first strip and rewinds the stream.
 */
namespace Mivoza.Pdf.NETStandard
{
    using System;
    using System.IO;
    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Filters;

    internal class Jpeg2kImageDecoder
    {
        public Jpeg2kImageDecoder()
        {
        }

        /// <summary>
        /// Width and height come from the opened image and the component count from its component
        /// list; no pixels are decoded.
        /// </summary>
        internal void ReadImageInfo(Stream inputStream, out int width, out int height, out int numOfComponents)
        {
            BitMiracle.Jpeg2k.LicenseManager.SetLicense("LICENSE-KEY-PLACEHOLDER-1", "licensee@vendor.example");

            using (BitMiracle.Jpeg2k.J2kImage image = new BitMiracle.Jpeg2k.J2kImage(inputStream))
            {
                BitMiracle.Jpeg2k.J2kDecodingOptions options = new BitMiracle.Jpeg2k.J2kDecodingOptions();
                options.UpsampleComponents = true;
                width = image.Width;
                height = image.Height;
                numOfComponents = image.ComponentsInfo.Count;
            }
        }

        internal PdfImageStream Decode(Stream inputStream, bool colorTransformChannels, ref int width, ref int height)
        {
            PdfImageStream result = new PdfImageStream(1, 1);
            Decode(inputStream, result, colorTransformChannels, ref width, ref height);
            return result;
        }

        internal void Decode(Stream inputStream, PdfImageStream baseImage, bool colorTransformChannels, ref int width, ref int height)
        {
            BitMiracle.Jpeg2k.LicenseManager.SetLicense("LICENSE-KEY-PLACEHOLDER-2", "licensee@vendor.example");
            BitMiracle.Jpeg2k.J2kOpenOptions openOptions = new BitMiracle.Jpeg2k.J2kOpenOptions();
            openOptions.IgnoreColorInformation = true;
            
            using (BitMiracle.Jpeg2k.J2kImage image = new BitMiracle.Jpeg2k.J2kImage(inputStream, openOptions))
            {
                BitMiracle.Jpeg2k.J2kDecodingOptions options = new BitMiracle.Jpeg2k.J2kDecodingOptions();
                options.UpsampleComponents = true;

                int componentsNumber = image.ComponentsInfo.Count;

                switch (image.ColorSpace)
                {
                    case BitMiracle.Jpeg2k.J2kColorSpace.Srgb:
                        // With the flag set, an image that has one component more than its color
                        // space needs (4 for sRGB, 5 for CMYK, 2 for gray) is copied without its
                        // last component. For example, a 4-component sRGB image yields 3 bytes per
                        // pixel.
                        if (componentsNumber == 4 & colorTransformChannels)
                        {
                            componentsNumber = 3;
                        }
                        break;
                    case BitMiracle.Jpeg2k.J2kColorSpace.Cmyk:
                        if (componentsNumber == 5 & colorTransformChannels)
                        {
                            componentsNumber = 4;
                        }
                        break;
                    case BitMiracle.Jpeg2k.J2kColorSpace.Gray:
                        if (componentsNumber == 2 & colorTransformChannels)
                        {
                            componentsNumber = 1;
                        }
                        break;
                }

                // The target gets new strips whenever the caller's dimensions differ or it is
                // still empty, and the ref width and height then return the image's real size.
                // Each strip row is width * componentsNumber bytes long.
                if (width != image.Width || height != image.Height || baseImage.Length == 0)
                {
                    width = image.Width;
                    height = image.Height;

                    PdfImageStream tempImage = new PdfImageStream(width * componentsNumber, height);
                    baseImage.SetStrips(width * componentsNumber, height, tempImage.Strips);
                }

                try
                {
                    BitMiracle.Jpeg2k.J2kImageData imageData = image.Decode(options);

                    BitMiracle.Jpeg2k.J2kPixels[] batches = new BitMiracle.Jpeg2k.J2kPixels[componentsNumber];
                    for (int i = 0; i < batches.Length; i++)
                    {
                        batches[i] = imageData.Components[i].GetPixels();
                    }

                    int elementsCount = batches[0].Count;

                    int c = 0;

                    // All samples are written into the first strip.
                    byte[] data = baseImage.Strips[0];
                    int dataIndex = 0;

                    // Samples are interleaved per pixel: component c of pixel i lands at i *
                    // componentsNumber + c. With three components, pixel 2's third component goes
                    // to index 8. The cast keeps only the low 8 bits of each sample.
                    for (int i = 0; i < elementsCount; i++)
                    {
                        c = 0;
                        for (; c < batches.Length; c++)
                        {
                            data[dataIndex++] = (byte)batches[c][i];
                        }

                    }
                }
                catch
                {
                }

                // The minimum length uses the image's full component count, not the possibly
                // reduced componentsNumber.
                if (baseImage.Length < width * height * image.ComponentsInfo.Count)
                {
                    baseImage.SetLength(width * height * image.ComponentsInfo.Count);
                }

                // The stream is rewound so the caller reads from the first pixel.
                baseImage.Position = 0;
            }
        }
    }
}
