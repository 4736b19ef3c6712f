/*
 * Holds one image found in PDF content, with its COS stream, pixel geometry, color data and
 * optional mask, and turns its extracted samples into output files or blanks regions of them.
 * Properties are mostly filled through internal setters. Save needs ImageStream to be set; it
 * either copies that stream unchanged or hands it to a TIFF or PNG path, decoding JPEG kinds
 * first. The TIFF and PNG paths choose photometric and color handling from the color space and bit
 * depth. The clearing methods edit the first strip of a PdfImageStream in place, addressing bytes
 * by width, row and bits per pixel. Save and the PNG path rewind the streams they read so those
 * streams can be read again.
 */
using System;
using System.IO;
using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.Imaging.Tiff;
using Mivoza.Pdf.Imaging.Png;
using Mivoza.Pdf.Core.Exceptions;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Represents a visual image.
    /// </summary>
    public partial class PdfVisualImage
    {
        private PdfCosStream cosStream;
        private bool isImageMask;
        private PdfVisualImageFormat imageFormat;
        private int width;
        private int height;
        private double displayWidth;
        private double displayHeight;
        private double dpiX;
        private double dpiY;
        private string imageID;
        /// <summary>
        /// Corner points in document coordinates; the ImageCorners setter reads entries 0, 1 and 3
        /// and derives the display size from them.
        /// </summary>
        private PdfPoint[] imageCorners;
        /// <summary>
        /// Holds the extracted samples; Save reads and rewinds it, and the clearing methods cast it
        /// to PdfImageStream and edit its first strip.
        /// </summary>
        private PdfStream imageStream;
        private PdfVisualImage imageMask;
        /// <summary>
        /// Read as low and high limits for the first three components, in index pairs 0–1, 2–3 and
        /// 4–5.
        /// </summary>
        private int[] chromaKeyMask;
        private int bitsPerComponent;
        private PdfColorSpace colorSpace;
        private byte[] palette;

        internal PdfVisualImage()
        {
        }

        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Never)]
        public PdfVisualImage(PdfVisualImage source)
        {
            // Most members share the source's references, including the corner and chroma-key
            // arrays, so a change to an element of one array is seen by both images.
            this.cosStream = source.cosStream;
            this.isImageMask = source.isImageMask;
            this.imageFormat = source.imageFormat;
            this.width = source.width;
            this.height = source.height;
            this.displayWidth = source.displayWidth;
            this.displayHeight = source.displayHeight;
            this.dpiX = source.dpiX;
            this.dpiY = source.dpiY;
            this.imageID = source.imageID;
            this.imageCorners = source.imageCorners;
            // The image stream comes from Clone rather than being the same reference as the
            // source's.
            this.imageStream = source.imageStream.Clone();
            this.bitsPerComponent = source.bitsPerComponent;
            this.colorSpace = source.colorSpace;
            this.chromaKeyMask = source.chromaKeyMask;
            // The mask is copied through this same constructor, so nested masks are copied all the
            // way down, each with a cloned stream.
            if (source.imageMask != null)
            {
                this.imageMask = new PdfVisualImage(source.imageMask);
            }
        }

        /// <summary>
        /// Gets the <see cref="PdfCosStream"/> object associated with image.
        /// </summary>
        public PdfCosStream CosStream
        {
            get
            {
                return this.cosStream;
            }
            internal set
            {
                this.cosStream = value;
            }
        }

        /// <summary>
        /// Gets true if image is a stencil mask; otherwise false.
        /// </summary>
        public bool IsImageMask
        {
            get
            {
                return this.isImageMask;
            }
            internal set
            {
                this.isImageMask = value;
            }
        }

        /// <summary>
        /// Gets a flag indicating whether image interpolation is enabled.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool Interpolate
        {
            get
            {
                bool interolate = false;
                // A missing /Interpolate entry, or one that is not a boolean, yields false.
                if (this.cosStream[PdfNames.Interpolate] is PdfCosBoolean)
                {
                    interolate = ((PdfCosBoolean)(this.cosStream[PdfNames.Interpolate])).Value;
                }
                return interolate;
            }
        }

        /// <summary>
        /// Gets the format of the image data.
        /// </summary>
        public PdfVisualImageFormat ImageFormat
        {
            get
            {
                return this.imageFormat;
            }
            internal set
            {
                this.imageFormat = value;
            }
        }

        /// <summary>
        /// Gets the image width in pixels.
        /// </summary>
        public int Width
        {
            get
            {
                return this.width;
            }
            internal set
            {
                this.width = value;
            }
        }

        /// <summary>
        /// Gets the image height in pixels.
        /// </summary>
        public int Height
        {
            get
            {
                return this.height;
            }
            internal set
            {
                this.height = value;
            }
        }

        /// <summary>
        /// Gets the horizontal line resolution, in pixels, on the target display surface along the x-axis ignoring image CTM.
        /// </summary>
        public double DisplayWidth
        {
            get
            {
                return this.displayWidth;
            }
            internal set
            {
                this.displayWidth = value;
            }
        }

        /// <summary>
        /// Gets the vertical line resolution, in pixels, on the target display surface along the y-axis ignoring image CTM.
        /// </summary>
        public double DisplayHeight
        {
            get
            {
                return this.displayHeight;
            }
            internal set
            {
                this.displayHeight = value;
            }
        }

        /// <summary>
        /// Gets the horizontal number of pixels per logical inch of dimension on the target display surface along the x-axis.
        /// </summary>
        public double DpiX
        {
            get
            {
                return this.dpiX;
            }
            internal set
            {
                this.dpiX = value;
            }
        }

        /// <summary>
        /// Gets the vertical number of pixels per logical inch of dimension on the target display surface along the y-axis.
        /// </summary>
        public double DpiY
        {
            get
            {
                return this.dpiY;
            }
            internal set
            {
                this.dpiY = value;
            }
        }

        /// <summary>
        /// Gets the hash code of image.
        /// </summary>
        public string ImageID
        {
            get
            {
                return this.imageID;
            }
            internal set
            {
                this.imageID = value;
            }
        }

        /// <summary>
        /// Returns an array of points representing image corners in document coordinates.
        /// </summary>
        public PdfPoint[] ImageCorners
        {
            get
            {
                return this.imageCorners;
            }
            internal set
            {
                this.imageCorners = value;
                // Display width is the distance from corner 0 to corner 1, and display height the
                // distance from corner 0 to corner 3. For corners (0,0), (3,4), any third point
                // and (-8,6) this gives 5 and 10. The array must hold at least four points because
                // index 3 is read.
                this.displayWidth = Math.Sqrt((this.imageCorners[0].X - this.imageCorners[1].X) * (this.imageCorners[0].X - this.imageCorners[1].X) + (this.imageCorners[0].Y - this.imageCorners[1].Y) * (this.imageCorners[0].Y - this.imageCorners[1].Y));
                this.displayHeight = Math.Sqrt((this.imageCorners[0].X - this.imageCorners[3].X) * (this.imageCorners[0].X - this.imageCorners[3].X) + (this.imageCorners[0].Y - this.imageCorners[3].Y) * (this.imageCorners[0].Y - this.imageCorners[3].Y));
            }
        }

        /// <summary>
        /// Gets the image data stream object if image data was extracted.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public PdfStream ImageStream
        {
            get
            {
                return this.imageStream;
            }
            set
            {
                this.imageStream = value;
            }
        }

        /// <summary>
        /// Gets the PDF image mask associated with image (if any).
        /// </summary>
        public PdfVisualImage Mask
        {
            get
            {
                return this.imageMask;
            }
            internal set
            {
                this.imageMask = value;
            }
        }

        /// <summary>
        /// Gets the array containing color-key mask.
        /// </summary>
        public int[] ChromaKeyMask
        {
            get
            {
                return this.chromaKeyMask;
            }
            internal set
            {
                this.chromaKeyMask = value;
            }
        }

        /// <summary>
        /// Gets the number of bits used to represent each color component in PDF image (typically 1, 2, 4, 8, or 16).
        /// For JPEG images this property always returns 8.
        /// </summary>
        public int BitsPerComponent
        {
            get
            {
                return this.bitsPerComponent;
            }
            internal set
            {
                this.bitsPerComponent = value;
            }
        }

        /// <summary>
        /// Gets the color space in which image samples are specified.
        /// </summary>
        public PdfColorSpace ColorSpace
        {
            get
            {
                return this.colorSpace;
            }
            internal set
            {
                this.colorSpace = value;
            }
        }

        /// <summary>
        /// Gets the color table for indexed color images; otherwise returns null.
        /// </summary>
        public byte[] Palette
        {
            get
            {
                return this.palette;
            }
            internal set
            {
                this.palette = value;
            }
        }

        /// <summary>
        /// Save the image data represented by this image to the stream in specified format.
        /// </summary>
        /// <param name="stream">The target stream.</param>
        /// <param name="imageSaveFormat">The image format to use for saving.</param>
        public void Save(Stream stream, PdfVisualImageSaveFormat imageSaveFormat)
        {
            // Save cannot work without extracted samples, so it fails before writing anything.
            if (this.imageStream == null)
            {
                throw new InvalidOperationException("Image data has not been extracted for this image.");
            }

            if (imageSaveFormat == PdfVisualImageSaveFormat.Native)
            {
                // Native writes the stored bytes as they are, with no decoding or re-encoding.
                this.imageStream.WriteTo(stream);
            }
            else
            {
                PdfStream encodedImageStream = this.imageStream;

                // For JPEG and JPEG 2000, the stream PdfImageDecoder.DecodeImage builds from the
                // COS stream replaces the stored one, and it feeds every non-native format below.
                if (this.imageFormat == PdfVisualImageFormat.Jpeg || this.imageFormat == PdfVisualImageFormat.Jpeg2000)
                {
                    encodedImageStream = PdfImageDecoder.DecodeImage(this.cosStream).ImageStream;
                }

                // Save formats not listed here write nothing to the target.
                switch (imageSaveFormat)
                {
                    case PdfVisualImageSaveFormat.Raw:
                        encodedImageStream.WriteTo(stream);
                        break;
                    case PdfVisualImageSaveFormat.Tiff:
                    case PdfVisualImageSaveFormat.TiffZipCompressed:
                    case PdfVisualImageSaveFormat.TiffLzwCompressed:
                        // The numeric value of the requested save format is passed on as the
                        // compression mode, so the three TIFF cases differ only in that number.
                        this.SaveImageAsTiff(encodedImageStream, stream, (int)imageSaveFormat);
                        break;
                    case PdfVisualImageSaveFormat.Png:
                        this.SaveImageAsPng(encodedImageStream, stream);
                        break;
                }
            }

            // Rewinding lets a later Save or edit read the stored data from its start.
            this.imageStream.Position = 0;
        }

        /// <summary>
        /// Writes the samples as one TIFF frame. One-bit gray images, including ICC spaces whose
        /// alternate is gray, are first re-encoded with CcittEncoder. Every other image goes to
        /// TiffEncoder and is converted to RGB when its color space has no matching TIFF
        /// photometric value.
        /// </summary>
        private void SaveImageAsTiff(PdfStream encodedImageStream, Stream stream, int compressionMode)
        {
            PdfColorSpaceType colorSpaceType = PdfColorSpaceType.Gray;
            if (this.colorSpace != null)
            {
                colorSpaceType = this.colorSpace.Type;
            }
            // An ICC-based space is judged by its alternate space for the one-bit check only; the
            // later switch looks at the space's own type.
            if (colorSpaceType == PdfColorSpaceType.IccBased)
            {
                colorSpaceType = (this.colorSpace as PdfIccColorSpace).AlternateColorSpace.Type;
            }
            if (this.bitsPerComponent == 1 && colorSpaceType == PdfColorSpaceType.Gray)
            {
                CcittEncoder ccitEncoder = new CcittEncoder(this.width, this.height, encodedImageStream, true);
                PdfStream ccittEncodedStream = ccitEncoder.Encode();

                // In TIFF, photometric 1 means black is zero and 0 means white is zero.
                short photometricInterpretation = 1;

                // When /ImageMask is present its value decides, and a true stencil mask gets 0.
                // Otherwise /BlackIs1 in /DecodeParms decides, and with neither entry the default
                // 1 stays.
                if (this.cosStream[PdfNames.ImageMask] != null)
                {
                    photometricInterpretation = (short)(this.cosStream.GetBoolean("/ImageMask", false) ? 0 : 1);
                }
                else
                {
                    PdfCosDictionary decodeParms = this.cosStream[PdfNames.DecodeParms] as PdfCosDictionary;
                    if (decodeParms != null)
                    {
                        photometricInterpretation = (short)(decodeParms.GetBoolean("/BlackIs1", false) ? 0 : 1);
                    }
                }

                // This encoder is given the CCITT-encoded stream, not the raw samples.
                TiffEncoder tiffEncoder = new TiffEncoder(this.width, this.height, ccittEncodedStream)
                {
                    BitsPerComponent = this.bitsPerComponent,
                    PhotometricInterpretation = photometricInterpretation
                };
                tiffEncoder.EncodeFrame(stream, 3, compressionMode);

                return;
            }
            TiffEncoder encoder = new TiffEncoder(this.width, this.height, encodedImageStream);
            encoder.BitsPerComponent = this.bitsPerComponent;

            // Color spaces without a direct TIFF representation are converted to RGB.
            PdfColorSpaceType colorSpaceTypeToConvertTo = this.colorSpace != null ? this.colorSpace.Type : PdfColorSpaceType.Gray;
            // Here the space's own type is used, so an ICC-based space falls to the default
            // conversion. A null color space takes the Gray case, so the default branch only runs
            // when a color space is set.
            switch (colorSpaceTypeToConvertTo)
            {
                case PdfColorSpaceType.Rgb:
                case PdfColorSpaceType.CalRgb:
                    encoder.PhotometricInterpretation = 2; //RGB
                    break;
                case PdfColorSpaceType.Gray:
                case PdfColorSpaceType.CalGray:
                    encoder.PhotometricInterpretation = 0; //Gray
                    break;
                case PdfColorSpaceType.Indexed:
                    encoder.PhotometricInterpretation = 3; //Color mapped
                    (this.colorSpace as PdfIndexedColorSpace).Init();
                    // The palette is read only after Init has run on the indexed space.
                    encoder.Palette = (this.colorSpace as PdfIndexedColorSpace).RgbColorTable;
                    break;
                case PdfColorSpaceType.Cmyk:
                    // TIFF photometric 5 is the separated interpretation, used here for CMYK
                    // samples.
                    encoder.PhotometricInterpretation = 5;
                    break;
                default:
                    //Convert image colors to RGB
                    PdfBlockStream rgbStream = new PdfBlockStream();
                    // Each pixel is read as ColorComponentCount bytes, each scaled from 0–255 to
                    // 0–1, converted by the color space to three RGB bytes and appended. For a
                    // four-component space with samples 255, 0, 0, 0 the converter gets 1, 0, 0,
                    // 0.
                    byte[] rgb = new byte[3];
                    byte[] buff = new byte[this.colorSpace.ColorComponentCount];
                    double[] dblValues = new double[this.colorSpace.ColorComponentCount];
                    for (int y = 0; y < this.height; y++)
                    {
                        for (int x = 0; x < this.width; x++)
                        {
                            int res = encodedImageStream.Read(buff, 0, buff.Length);
                            for (int idx = 0; idx < dblValues.Length; idx++)
                            {
                                dblValues[idx] = buff[idx] / 255.0;
                            }
                            this.colorSpace.ConvertToRgb(dblValues, 0, rgb, 0);
                            rgbStream.Write(rgb, 0, 3);
                        }
                    }
                    // The converted stream is rewound and replaces the input the encoder was
                    // constructed with.
                    rgbStream.Position = 0;
                    encoder.Input = rgbStream;
                    encoder.PhotometricInterpretation = 2; //RGB;
                    break;
            }

            // Every non-CCITT path ends in one frame write with the same compression mode.
            encoder.EncodeFrame(stream, 3, compressionMode);
        }

        /// <summary>
        /// Writes the image as PNG. Alpha comes either from a mask of the same size with 8 bits per
        /// component, read byte by byte in step with the pixels, or from a chroma-key range. The
        /// useChromaKeyMask flag is set in both cases and means an alpha channel is to be added.
        /// </summary>
        private void SaveImageAsPng(PdfStream encodedImageStream, Stream stream)
        {
            bool useChromaKeyMask = false;
            PdfStream alphaStream = null;
            if (this.imageMask != null)
            {
                // A mask of another size or bit depth is ignored for alpha.
                if (this.imageMask.Width == this.Width)
                {
                    if (this.imageMask.Height == this.Height)
                    {
                        if (this.imageMask.BitsPerComponent == 8)
                        {
                            alphaStream = this.imageMask.imageStream;
                            // The alpha source is the mask's own stream, so it is rewound before
                            // use and again at the end.
                            alphaStream.Position = 0;
                            useChromaKeyMask = true;
                        }
                    }
                }
            }
            // Six entries give a low and a high limit for each of three components.
            if ((this.chromaKeyMask != null) && (this.chromaKeyMask.Length >= 6))
            {
                useChromaKeyMask = true;
            }
            PdfColorSpaceType colorSpaceType = PdfColorSpaceType.Gray;
            if (this.colorSpace != null)
            {
                colorSpaceType = this.colorSpace.Type;
            }
            // ICC-based spaces are routed by their alternate space here.
            if (colorSpaceType == PdfColorSpaceType.IccBased)
            {
                colorSpaceType = (this.colorSpace as PdfIccColorSpace).AlternateColorSpace.Type;
            }
            switch (colorSpaceType)
            {
                // These are the spaces PngEncoder takes directly; others go to the default RGB
                // conversion. Since a null color space counts as gray, the default branch only
                // runs when one is set.
                case PdfColorSpaceType.Rgb:
                case PdfColorSpaceType.CalRgb:
                case PdfColorSpaceType.Gray:
                case PdfColorSpaceType.CalGray:
                case PdfColorSpaceType.Indexed:
                    byte[] rgba;
                    PdfBlockStream modifiedInput;
                    int i;
                    byte b;
                    // Only a space whose own type is RGB or calibrated RGB gets the alpha
                    // expansion. Gray, indexed and ICC-based spaces are encoded without alpha even
                    // when a mask or key exists.
                    if ((this.colorSpace != null) && (useChromaKeyMask))
                    {
                        //use RGBA to encode image
                        if ((this.colorSpace.Type == PdfColorSpaceType.Rgb) || (this.colorSpace.Type == PdfColorSpaceType.CalRgb))
                        {
                            rgba = new byte[4];
                            encodedImageStream.Position = 0;
                            modifiedInput = new PdfBlockStream();
                            // Each of the width × height pixels takes three sample bytes plus one
                            // alpha byte, so a 2×2 image becomes 16 bytes.
                            for (i = 0; i < (this.width * this.height); i++)
                            {
                                encodedImageStream.Read(rgba, 0, 3);
                                if (alphaStream != null)
                                {
                                    // A matching mask takes precedence over any chroma key.
                                    rgba[3] = (byte)alphaStream.ReadByte();
                                }
                                else
                                {
                                    b = 255;
                                    // A pixel is keyed out only when all three components fall
                                    // within their inclusive ranges. With key 0,10,0,10,0,10 the
                                    // pixel 5,3,9 gets alpha 0 and the pixel 5,3,11 gets 255.
                                    if ((rgba[0] >= this.chromaKeyMask[0] && rgba[0] <= this.chromaKeyMask[1]) && (rgba[1] >= this.chromaKeyMask[2] && rgba[1] <= this.chromaKeyMask[3]) && (rgba[2] >= this.chromaKeyMask[4] && rgba[2] <= this.chromaKeyMask[5]))
                                    {
                                        b = 0;//chroma key mask represents transparent
                                    }
                                    rgba[3] = b;
                                }
                                modifiedInput.Write(rgba, 0, rgba.Length);
                            }
                            modifiedInput.Position = 0;
                            encodedImageStream = modifiedInput;
                        }
                    }

                    PngEncoder encoder = new PngEncoder(this.width, this.height, encodedImageStream);
                    encoder.BitsPerComponent = this.bitsPerComponent;
                    // A missing color space is encoded as gray.
                    if (this.colorSpace == null)
                    {
                        encoder.ColorSpaceType = PdfColorSpaceType.Gray;
                    }
                    else
                    {
                        encoder.ColorSpaceType = this.colorSpace.Type;
                        if (this.colorSpace.Type == PdfColorSpaceType.Indexed)
                        {
                            (this.colorSpace as PdfIndexedColorSpace).Init();
                            // As in the TIFF path, the color table is read after Init.
                            encoder.RgbColorTable = (this.colorSpace as PdfIndexedColorSpace).RgbColorTable;
                        }
                    }
                    encoder.Encode(stream);
                    break;
                default:
                    //We convert unsupported colors to RGB.
                    PdfBlockStream outputIoStream = new PdfBlockStream();
                    // Output pixels are three RGB bytes, or four when a matching mask supplies
                    // alpha; a chroma key alone adds no alpha in this branch.
                    int bufferLength = 3;
                    if (alphaStream != null)
                    {
                        ++bufferLength;
                    }
                    byte[] rgbBufferComponents = new byte[bufferLength];
                    byte[] buff = new byte[this.colorSpace.ColorComponentCount];
                    double[] dblValues = new double[this.colorSpace.ColorComponentCount];
                    for (int y = 0; y < this.height; y++)
                    {
                        for (int x = 0; x < this.width; x++)
                        {
                            // This uses the same per-pixel conversion as the TIFF default branch:
                            // one byte per component, scaled to 0–1 before ConvertToRgb.
                            int res = encodedImageStream.Read(buff, 0, buff.Length);
                            for (int idx = 0; idx < dblValues.Length; idx++)
                            {
                                dblValues[idx] = buff[idx] / 255.0;
                            }
                            this.colorSpace.ConvertToRgb(dblValues, 0, rgbBufferComponents, 0);
                            if (alphaStream != null)
                            {
                                rgbBufferComponents[3] = (byte)alphaStream.ReadByte();
                            }
                            outputIoStream.Write(rgbBufferComponents, 0, rgbBufferComponents.Length);
                        }
                    }
                    outputIoStream.Position = 0;
                    // The rewound converted stream is encoded in place of the source samples.
                    PngEncoder pngencoder = new PngEncoder(this.width, this.height, outputIoStream);
                    pngencoder.BitsPerComponent = this.bitsPerComponent;
                    pngencoder.Encode(stream);
                    break;
            }

            // This stream belongs to the mask image too, so it is rewound for later readers.
            if (alphaStream != null)
            {
                alphaStream.Position = 0;
            }
        }

        /// <summary>
        /// Zeroes every byte of the first strip of the image stream, which must be a
        /// PdfImageStream.
        /// </summary>
        internal void PrepareForEdit()
        {
            PdfImageStream imageStream = this.imageStream as PdfImageStream;
            Array.Clear(imageStream.Strips[0], 0, imageStream.Strips[0].Length);
        }

        /// <summary>
        /// Clears rows y0 through y1 inclusive, each from x0 to x1 inclusive; if y1 is below y0,
        /// nothing happens.
        /// </summary>
        internal void ClearRect(int x0, int y0, int x1, int y1)
        {
            for (int y = y0; y <= y1; y++)
            {
                ClearLine(x0, x1, y);
            }
        }

        internal void ClearLine(int x0, int x1, int y)
        {
            // An end column of -1 means there is nothing to clear on this row.
            if (x1 == -1)
                return;
            // The columns are swapped so the range always runs left to right.
            if (x1 < x0)
            {
                int tmp = x1;
                x1 = x0;
                x0 = tmp;
            }
            // Stencil masks and images without a color space count as one bit per pixel. Otherwise
            // the bits per pixel are BitsPerComponent times the component count, for example 8 × 3
            // = 24 for 8-bit RGB.
            int bitsPerPixel = 1;
            if ((!this.isImageMask) && (this.colorSpace != null))
            {
                bitsPerPixel = this.bitsPerComponent * this.colorSpace.ColorComponentCount;
            }
            switch (bitsPerPixel)
            {
                case 1:
                    ClearRectAndLineForOneBitImage(x0, x1, y);
                    break;
                case 8:
                    ClearRectAndLineForEightBitImage(x0, x1, y);
                    break;
                case 24:
                    ClearRectAndLineForTwentyFourBitImage(x0, x1, y);
                    break;
                case 32:
                    ClearRectAndLineForThirtyTwoBitImage(x0, x1, y);
                    break;
                default:
                    // Only 1, 8, 24 and 32 bits per pixel can be cleared; any other depth throws.
                    throw new PdfUnsupportedDataException("Image format not supported for redaction.");
            }
        }

        /// <summary>
        /// Rows start on byte boundaries, (width + 7) / 8 bytes each, and the leftmost pixel is the
        /// most significant bit. With width 20, y 2, x0 5 and x1 14: pos = 3 × 2 + 0 = 6 and bitPos
        /// is 5, so the first mask clears the low 3 bits of byte 6. The 7 pixels left fill no whole
        /// byte, so the last mask clears the top 7 bits of byte 7.
        /// </summary>
        private void ClearRectAndLineForOneBitImage(int x0, int x1, int y)
        {
            PdfImageStream pis = this.imageStream as PdfImageStream;
            // Despite its name, totalLines counts the pixels left to clear on this row.
            int totalLines = x1 - x0 + 1;
            int pos = (this.width + 7) / 8 * y + (x0 / 8);
            int bitPos = x0 % 8;
            byte value = pis.Strips[0][pos];
            // The first byte may be partial on both sides; bitsRemoved is the number of pixels it
            // holds from x0 up to the end of the byte or of the range.
            int bitsRemoved = Math.Min(totalLines, 8 - bitPos);
            int mask = 0xFF >> bitPos;
            mask &= 0xFF << (8 - (bitPos + bitsRemoved));
            mask = ~mask;
            pis.Strips[0][pos] = (byte)(value & mask);
            pos++;
            totalLines -= bitsRemoved;
            // Whole bytes in the middle are zeroed directly.
            while (totalLines >= 8)
            {
                pis.Strips[0][pos] = 0;
                pos++;
                totalLines -= 8;
            }
            if (totalLines > 0)
            {
                value = pis.Strips[0][pos];
                // Clears the top totalLines bits of the last byte and keeps the rest.
                mask = ~(0xFF << (8 - totalLines));
                value = (byte)(value & mask);
                pis.Strips[0][pos] = value;
            }
        }

        /// <summary>
        /// One byte per pixel, with rows of exactly width bytes; the same row-major addressing is
        /// used with 3 and 4 bytes per pixel below.
        /// </summary>
        private void ClearRectAndLineForEightBitImage(int x0, int x1, int y)
        {
            PdfImageStream pis = this.imageStream as PdfImageStream;
            int pos = (this.width) * y + x0;
            for (int x = x0; x <= x1; x++)
            {
                pis.Strips[0][pos++] = 0;
            }
        }

        private void ClearRectAndLineForTwentyFourBitImage(int x0, int x1, int y)
        {
            PdfImageStream pis = this.imageStream as PdfImageStream;
            // Pixel x on row y starts at (width × y + x) × 3, and all three of its bytes are
            // zeroed.
            int pos = (this.width) * 3 * y + 3 * x0;
            for (int x = x0; x <= x1; x++)
            {
                pis.Strips[0][pos++] = 0;
                pis.Strips[0][pos++] = 0;
                pis.Strips[0][pos++] = 0;
            }
        }

        private void ClearRectAndLineForThirtyTwoBitImage(int x0, int x1, int y)
        {
            PdfImageStream pis = this.imageStream as PdfImageStream;
            // Four bytes per pixel, all zeroed.
            int pos = (this.width) * 4 * y + 4 * x0;
            for (int x = x0; x <= x1; x++)
            {
                pis.Strips[0][pos++] = 0;
                pis.Strips[0][pos++] = 0;
                pis.Strips[0][pos++] = 0;
                pis.Strips[0][pos++] = 0;
            }
        }
    }
}
