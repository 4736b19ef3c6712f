/*
 * Rewrites page content so that color operators, inline images, image XObjects and shadings come
 * out in gray. TransformOperator is called once per content-stream operator. It tracks the current
 * stroke and fill color spaces on two stacks that follow q/Q nesting, and replaces color-space and
 * color operators with DeviceGray ones. Images are rewritten through ConvertImageToGray and
 * CreateGrayImage. Color spaces resolved by name are cached per content stream container in _prev,
 * and every conversion shares the _cs scratch buffer. Gray values come from the weighted sum 0.21
 * R + 0.72 G + 0.07 B, with CMYK first taken to RGB by PdfColorUtility.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core.Filters;

#nullable enable
#pragma warning disable 1591

namespace Mivoza.Pdf.Transforms
{
    public partial class PdfConvertToGrayTransform : PdfPageTransform
    {
        /// <summary>
        /// Stroke color-space stack: the last entry is the current stroke space, with one entry per
        /// open q level plus the base entry.
        /// </summary>
        List<PdfColorSpace> _csStack;
        /// <summary>
        /// Fill color-space stack, kept in step with _csStack the same way; fill color operators
        /// read the original space from here even after the emitted cs operator was switched to
        /// DeviceGray.
        /// </summary>
        List<PdfColorSpace> _nsStack;
        /// <summary>
        /// Scratch buffer of 8 doubles that receives the components produced by UncheckTreeNode in
        /// every conversion here, for both operators and image pixels; each conversion refills it
        /// before reading it.
        /// </summary>
        private double[] _cs;

        /// <summary>
        /// cache, for previously used color spaces
        /// </summary>
        Dictionary<PdfContentStreamContainer, Dictionary<PdfCosName, PdfColorSpace>> _prev;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfConvertToGrayTransform" /> class.
        /// </summary>
        public PdfConvertToGrayTransform()
        {
            // Both stacks start with a single DeviceGray entry, matching the initial color space
            // of a PDF graphics state, so color operators that come before any CS/cs still find a
            // space at the top.
            _csStack = new List<PdfColorSpace>();
            _csStack.Add(new PdfGrayColorSpace());
            _nsStack = new List<PdfColorSpace>();
            _nsStack.Add(new PdfGrayColorSpace());
            _prev = new Dictionary<PdfContentStreamContainer, Dictionary<PdfCosName, PdfColorSpace>>();
            _cs = new double[8];
        }

        protected override void TransformOperator(PdfContentStreamOperator input, List<PdfContentStreamOperator> output)
        {
            // save graphics state
            if (input.Type == PdfContentStreamOperatorType.SaveGraphicsState)
            {
                // A q duplicates the current top entry so that a later CS/cs inside the group only
                // overwrites the copy, and the matching Q brings back the outer space.
                _csStack.Add(_csStack[_csStack.Count - 1]);
                _nsStack.Add(_nsStack[_nsStack.Count - 1]);
            }
            // restore graphics state
            else if (input.Type == PdfContentStreamOperatorType.RestoreGraphicsState)
            {
                // The base entry is never popped, so an unbalanced Q still leaves one element on
                // each stack and later reads of the top stay valid.
                if (_csStack.Count > 1)
                    _csStack.RemoveAt(_csStack.Count - 1);
                if (_nsStack.Count > 1)
                    _nsStack.RemoveAt(_nsStack.Count - 1);
            }
            // set stroke, fill colorspace
            else if (input.Type == PdfContentStreamOperatorType.SetStrokeColorSpace ||
                input.Type == PdfContentStreamOperatorType.SetFillColorSpace)
            {
                PdfColorSpace? colorSpace = null;

                PdfCosName colorSpaceName;
                if (input is PdfSetStrokeColorSpaceOperator)
                {
                    colorSpaceName = ((PdfSetStrokeColorSpaceOperator)input).ColorSpaceID;
                }
                else
                {
                    colorSpaceName = ((PdfSetFillColorSpaceOperator)input).ColorSpaceID;
                }

                // The cache is kept per Context, because the same name can map to different color
                // spaces in the resource dictionaries of different containers.
                if (!_prev.ContainsKey(Context))
                    _prev[Context] = new Dictionary<PdfCosName, PdfColorSpace>();

                Dictionary<PdfCosName, PdfColorSpace> repository = _prev[Context];
                // A cached entry wins over all other lookups. Otherwise the three device names are
                // built directly, /Pattern gets a pattern space with no underlying space, and any
                // other name is looked up in the container's /Resources /ColorSpace dictionary.
                if (repository.ContainsKey(colorSpaceName))
                {
                    colorSpace = repository[colorSpaceName];
                }
                else if (colorSpaceName.Value == "/DeviceRGB" ||
                    colorSpaceName.Value == "/DeviceCMYK" ||
                    colorSpaceName.Value == "/DeviceGray")
                {
                    colorSpace = PdfColorSpace.CreateFromCosColorSpace(colorSpaceName);
                }
                else if (colorSpaceName.Value == "/Pattern")
                {
                    colorSpace = new PdfPatternColorSpace((PdfCosArray?)null);
                }
                else
                {
                    // If Resources, its ColorSpace dictionary or the named entry is missing,
                    // colorSpace stays null and the operator passes through unchanged, with both
                    // stacks left as they were.
                    var resource = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
                    if (resource != null)
                    {
                        var colorSpaceDict = resource[PdfNames.ColorSpace] as PdfCosDictionary;
                        if (colorSpaceDict != null)
                        {
                            var item = colorSpaceDict[colorSpaceName];
                            if (item != null)
                                colorSpace = PdfColorSpace.CreateFromCosColorSpace(item);
                        }
                    }
                }

                if (colorSpace != null)
                {
                    // Indexed spaces get Init called before use; it runs again each time the
                    // cached object is reused.
                    if (colorSpace.Type == PdfColorSpaceType.Indexed)
                        colorSpace.Init();

                    if (input.Type == PdfContentStreamOperatorType.SetStrokeColorSpace)
                    {
                        // The stack keeps the original space, because the following SC/SCN
                        // operands are still expressed in it; only the emitted operator is
                        // switched to DeviceGray. Pattern spaces keep their original operator, so
                        // pattern names given later by SCN/scn still resolve.
                        _csStack[_csStack.Count - 1] = colorSpace;
                        if (colorSpace.Type != PdfColorSpaceType.Pattern)
                            input = new PdfSetStrokeColorSpaceOperator(PdfNames.DeviceGray);
                    }
                    else
                    {
                        _nsStack[_nsStack.Count - 1] = colorSpace;
                        if (colorSpace.Type != PdfColorSpaceType.Pattern)
                            input = new PdfSetFillColorSpaceOperator(PdfNames.DeviceGray);
                    }
                    // Stored on every successful resolution, so the next use of the same name in
                    // this container skips the resource lookup.
                    repository[colorSpaceName] = colorSpace;
                }
            }
            // set stroke color
            else if (input.Type == PdfContentStreamOperatorType.SetStrokeColor)
            {
                // The SC operands are interpreted in the current stroke space by UncheckTreeNode
                // into _cs, then reduced to one gray value with the formula chosen by
                // NavigateWindow. For an RGB result of (1, 0.5, 0) this gives 0.21 + 0.36 + 0 =
                // 0.57. If NavigateWindow is none of Rgb, Cmyk or Gray, ncomp[0] keeps its initial
                // 0.
                PdfSetStrokeColorOperator ss = (PdfSetStrokeColorOperator)input;
                PdfColorSpace cs = _csStack[_csStack.Count - 1];
                cs.UncheckTreeNode(ss.ColorComponents, 0, _cs, 0);

                double[] ncomp = new double[1];
                if (cs.NavigateWindow == PdfColorSpaceType.Rgb)
                {
                    ncomp[0] = 0.21 * _cs[0] + 0.72 * _cs[1] + 0.07 * _cs[2];
                }
                else if (cs.NavigateWindow == PdfColorSpaceType.Cmyk)
                {
                    double tmp1 = 0;
                    double tmp2 = 0;
                    double tmp3 = 0;
                    PdfColorUtility.ConvertCmykToRgb(_cs, 0, ref tmp1, ref tmp2, ref tmp3);
                    ncomp[0] = 0.21 * tmp1 + 0.72 * tmp2 + 0.07 * tmp3;
                }
                else if (cs.NavigateWindow == PdfColorSpaceType.Gray)
                {
                    ncomp[0] = _cs[0];
                }
                // A single-component SC is emitted, matching the DeviceGray space emitted in place
                // of the earlier non-pattern CS.
                input = new PdfSetStrokeColorOperator(ncomp);
            }
            // set fill color
            else if (input.Type == PdfContentStreamOperatorType.SetFillColor)
            {
                // Same conversion as the stroke branch, but reading the fill stack and emitting a
                // one-component sc.
                PdfSetFillColorOperator ss = (PdfSetFillColorOperator)input;
                PdfColorSpace cs = _nsStack[_nsStack.Count - 1];
                cs.UncheckTreeNode(ss.ColorComponents, 0, _cs, 0);

                double[] ncomp = new double[1];
                if (cs.NavigateWindow == PdfColorSpaceType.Rgb)
                {
                    ncomp[0] = 0.21 * _cs[0] + 0.72 * _cs[1] + 0.07 * _cs[2];
                }
                else if (cs.NavigateWindow == PdfColorSpaceType.Cmyk)
                {
                    double tmp1 = 0;
                    double tmp2 = 0;
                    double tmp3 = 0;
                    PdfColorUtility.ConvertCmykToRgb(_cs, 0, ref tmp1, ref tmp2, ref tmp3);
                    ncomp[0] = 0.21 * tmp1 + 0.72 * tmp2 + 0.07 * tmp3;
                }
                else if (cs.NavigateWindow == PdfColorSpaceType.Gray)
                {
                    ncomp[0] = _cs[0];
                }
                input = new PdfSetFillColorOperator(ncomp);

            }
            // set stroke color n
            else if (input.Type == PdfContentStreamOperatorType.SetStrokeColorN)
            {
                PdfSetStrokeColorNOperator ss = (PdfSetStrokeColorNOperator)input;
                PdfColorSpace cs = _csStack[_csStack.Count - 1];
                // In a Pattern space the SCN operands name a pattern, so the operator is passed on
                // untouched. Otherwise it becomes a plain one-component SC, matching the
                // DeviceGray space emitted for it.
                if (cs.Type != PdfColorSpaceType.Pattern)
                {
                    cs.UncheckTreeNode(ss.ColorComponents, 0, _cs, 0);

                    double[] ncomp = new double[1];
                    if (cs.NavigateWindow == PdfColorSpaceType.Rgb)
                    {
                        ncomp[0] = 0.21 * _cs[0] + 0.72 * _cs[1] + 0.07 * _cs[2];
                    }
                    else if (cs.NavigateWindow == PdfColorSpaceType.Cmyk)
                    {
                        double tmp1 = 0;
                        double tmp2 = 0;
                        double tmp3 = 0;
                        PdfColorUtility.ConvertCmykToRgb(_cs, 0, ref tmp1, ref tmp2, ref tmp3);
                        ncomp[0] = 0.21 * tmp1 + 0.72 * tmp2 + 0.07 * tmp3;
                    }
                    else if (cs.NavigateWindow == PdfColorSpaceType.Gray)
                    {
                        ncomp[0] = _cs[0];
                    }
                    input = new PdfSetStrokeColorOperator(ncomp);
                }
            }
            // set fill color n
            else if (input.Type == PdfContentStreamOperatorType.SetFillColorN)
            {
                PdfSetFillColorNOperator ss = (PdfSetFillColorNOperator)input;
                // Fill counterpart of the SCN branch: pattern fills stay as they are, and all
                // others become a one-component sc.
                PdfColorSpace cs = _nsStack[_nsStack.Count - 1];
                if (cs.Type != PdfColorSpaceType.Pattern)
                {
                    cs.UncheckTreeNode(ss.ColorComponents, 0, _cs, 0);

                    double[] ncomp = new double[1];
                    if (cs.NavigateWindow == PdfColorSpaceType.Rgb)
                    {
                        ncomp[0] = 0.21 * _cs[0] + 0.72 * _cs[1] + 0.07 * _cs[2];
                    }
                    else if (cs.NavigateWindow == PdfColorSpaceType.Cmyk)
                    {
                        double tmp1 = 0;
                        double tmp2 = 0;
                        double tmp3 = 0;
                        PdfColorUtility.ConvertCmykToRgb(_cs, 0, ref tmp1, ref tmp2, ref tmp3);
                        ncomp[0] = 0.21 * tmp1 + 0.72 * tmp2 + 0.07 * tmp3;
                    }
                    else if (cs.NavigateWindow == PdfColorSpaceType.Gray)
                    {
                        ncomp[0] = _cs[0];
                    }
                    input = new PdfSetFillColorOperator(ncomp);
                }
            }
            // set stroke cmyk
            else if (input.Type == PdfContentStreamOperatorType.SetCmykStroke)
            {
                PdfSetCmykStrokeOperator ss = (PdfSetCmykStrokeOperator)input;
                // The K operands are taken to RGB first and then weighted. The result replaces K
                // with a G operator, which sets its own gray space and so needs no CS change.
                double[] cmyk = new double[4] { ss.C, ss.M, ss.Y, ss.K };

                double tmp1 = 0;
                double tmp2 = 0;
                double tmp3 = 0;
                PdfColorUtility.ConvertCmykToRgb(cmyk, 0, ref tmp1, ref tmp2, ref tmp3);

                input = new PdfSetGrayStrokeOperator(0.21 * tmp1 + 0.72 * tmp2 + 0.07 * tmp3);
            }
            // set fill cmyk
            else if (input.Type == PdfContentStreamOperatorType.SetCmykFill)
            {
                PdfSetCmykFillOperator ss = (PdfSetCmykFillOperator)input;
                double[] cmyk = new double[4] { ss.C, ss.M, ss.Y, ss.K };

                double tmp1 = 0;
                double tmp2 = 0;
                double tmp3 = 0;
                PdfColorUtility.ConvertCmykToRgb(cmyk, 0, ref tmp1, ref tmp2, ref tmp3);

                input = new PdfSetGrayFillOperator(0.21 * tmp1 + 0.72 * tmp2 + 0.07 * tmp3);
            }
            // set stroke rgb
            else if (input.Type == PdfContentStreamOperatorType.SetRgbStroke)
            {
                PdfSetRgbStrokeOperator ss = (PdfSetRgbStrokeOperator)input;
                // RG becomes G with the weighted sum; for example, R = 0, G = 1, B = 0 gives 0.72.
                input = new PdfSetGrayStrokeOperator(0.21 * ss.R + 0.72 * ss.G + 0.07 * ss.B);
            }
            // set fill rgb
            else if (input.Type == PdfContentStreamOperatorType.SetRgbFill)
            {
                PdfSetRgbFillOperator ss = (PdfSetRgbFillOperator)input;
                // rg becomes g with the same weighting; white (1, 1, 1) stays 1 because the
                // weights sum to 1.
                input = new PdfSetGrayFillOperator(0.21 * ss.R + 0.72 * ss.G + 0.07 * ss.B);
            }
            // draw inline images
            else if (input.Type == PdfContentStreamOperatorType.BeginImageData)
            {
                PdfBeginImageDataOperator draw = (PdfBeginImageDataOperator)input;
                // The inline image data is wrapped in a temporary stream built from the image
                // dictionary and converted with preserveMask false. The resulting bytes and
                // ColorSpace entry are written back into the operator, which itself stays in the
                // output.
                PdfColorSpace? colorSpace = PdfColorSpace.CreateFromCosColorSpace(draw.ImageDictionary[PdfNames.ColorSpace]);
                if (colorSpace != null)
                {
                    // Images already in DeviceGray, images whose space does not resolve, and
                    // images without data are left as they are.
                    if (colorSpace.Type != PdfColorSpaceType.Gray)
                    {
                        if (draw.ImageData != null)
                        {
                            PdfCosStream img = new PdfCosStream(draw.ImageDictionary.RemoveActivator);
                            img.InternalStream = new PdfBlockStream();
                            img.InternalStream.Write(draw.ImageData, 0, draw.ImageData.Length);

                            img = ConvertImageToGray(img, colorSpace, false);
                            draw.ImageData = ((PdfBlockStream)img.DecodedStream).ToArray();
                            draw.ImageDictionary[PdfNames.ColorSpace] = img[PdfNames.ColorSpace];
                        }
                    }
                }
            }
            // draw image xobjects
            else if (input.Type == PdfContentStreamOperatorType.DisplayXObject)
            {
                // Only image XObjects are handled; any other Do operator fails the cast and passes
                // through.
                PdfDisplayImageXObjectOperator? draw = input as PdfDisplayImageXObjectOperator;
                if (draw != null)
                {
                    // get resources
                    var resource = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
                    if (resource != null)
                    {
                        var xobjectDict = resource[PdfNames.XObject] as PdfCosDictionary;
                        if (xobjectDict != null)
                        {
                            // The image is resolved by the name given to Do, in the current
                            // container's /Resources /XObject dictionary.
                            var xobject = xobjectDict[draw.ImageID] as PdfCosStream;
                            if (xobject != null)
                            {
                                PdfColorSpace? colorSpace = PdfColorSpace.CreateFromCosColorSpace(xobject[PdfNames.ColorSpace]);
                                if (colorSpace != null)
                                {
                                    if (colorSpace.Type != PdfColorSpaceType.Gray)
                                    {
                                        PdfCosStream gray = ConvertImageToGray(xobject, colorSpace, true);
                                        // The resource entry is replaced in place, so a later Do
                                        // of the same name in this container finds a DeviceGray
                                        // image and skips conversion; the Do operator itself is
                                        // unchanged.
                                        xobjectDict[draw.ImageID] = gray;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Every input yields exactly one output operator, either the original or its
            // replacement.
            output.Add(input);
        }

        protected override void TransformShading(PdfShading shading)
        {
            // Shadings without a color space are left untouched.
            if (shading.ColorSpace != null)
            {
                if (shading.ColorSpace.Type != PdfColorSpaceType.Gray && shading.ColorSpace.Type != PdfColorSpaceType.CalGray)
                {
                    // Shadings in a space other than a gray one are handed to ConvertToGray.
                    // Gray and CalGray shadings are kept as they are.
                    shading.ConvertToGray();
                }
            }
        }

        protected override void CleanUp()
        {
            var resource = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
        }

        /// <summary>
        /// Indexed images are converted by rewriting the palette rather than the pixels: each RGB
        /// table entry becomes one gray byte, the base space becomes DeviceGray, and the same input
        /// stream is returned with its index data unchanged. Images in any other space are decoded
        /// into a PdfVisualImage by PdfImageDecoder.AllocatePath and rebuilt pixel by pixel in
        /// CreateGrayImage.
        /// </summary>
        PdfCosStream ConvertImageToGray(PdfCosStream input, PdfColorSpace cs, bool preserveMask)
        {
            if (cs.Type == PdfColorSpaceType.Indexed)
            {
                PdfIndexedColorSpace indColorSpace = (PdfIndexedColorSpace)cs;
                // A palette whose base is already gray needs no change, so the input is returned
                // as it is.
                if (indColorSpace.BaseColorSpace.NavigateWindow == PdfColorSpaceType.Gray)
                    return input;

                indColorSpace.Init();
                byte[] rgbColorTable = indColorSpace.RgbColorTable;

                // Each palette entry is three RGB bytes, so a 768-byte table yields 256 gray
                // entries. Example: the entry (255, 0, 0) gives 53.55 + 0.5 = 54.05, stored as 54;
                // the + 0.5 rounds to nearest before the truncating cast.
                int count = rgbColorTable.Length / 3;
                byte[] nTable = new byte[count];
                for (int i = 0; i < count; i++)
                {
                    nTable[i] = (byte)(0.21 * rgbColorTable[3 * i] +
                        0.72 * rgbColorTable[3 * i + 1] +
                        0.07 * rgbColorTable[3 * i + 2] + 0.5);
                }

                indColorSpace.BaseColorSpace = new PdfGrayColorSpace();
                indColorSpace.ColorTable = nTable;
                return input;
            }
            else
            {
                PdfVisualImage img = PdfImageDecoder.AllocatePath(input);
                return CreateGrayImage(img, preserveMask);
            }
        }

        /// <summary>
        /// Builds a new 8-bit DeviceGray image stream of the same width and height, with one byte
        /// per pixel. Only BitsPerComponent 8 is converted; for any other depth no pixel bytes are
        /// written. The dictionary carries only Type, Subtype, Width, Height, ColorSpace and
        /// BitsPerComponent, plus Filter when preserveMask is true.
        /// </summary>
        PdfCosStream CreateGrayImage(PdfVisualImage img, bool preserveMask)
        {
            PdfBlockStream outputData = new PdfBlockStream();
            int compCount = img.ColorSpace.ColorComponentCount;
            int width = img.Width;
            int height = img.Height;

            // RGB sources are weighted directly on the 0 to 255 byte scale, without going through
            // UncheckTreeNode.
            bool rgb = img.ColorSpace.Type == PdfColorSpaceType.Rgb;

            if (img.BitsPerComponent == 8)
            {
                double[] tmp;
                double r, g, b, gray;
                r = g = b = gray = 0;

                tmp = new double[compCount];
                // One row is read at a time, of width times component-count bytes; for example,
                // 100 CMYK pixels need a 400-byte row buffer.
                byte[] colors = new byte[img.Width * compCount];
                for (int i = 0; i < height; i++)
                {
                    img.ImageStream.Read(colors, 0, colors.Length);
                    for (int j = 0; j < width; j++)
                    {
                        if (rgb)
                        {
                            // Example: the pixel (255, 128, 0) gives 53.55 + 92.16 + 0 = 145.71,
                            // written as 146 after adding 0.5 and truncating.
                            gray = 0.21 * colors[j * 3] + 0.72 * colors[j * 3 + 1] + 0.07 * colors[j * 3 + 2];
                            outputData.WriteByte((byte)(gray + 0.5));
                        }
                        else
                        {
                            for (int k = 0; k < compCount; k++)
                            {
                                // Bytes are scaled to 0 to 1 before UncheckTreeNode, and the gray
                                // result is scaled back by 255. For example, a gray of 0.5 gives
                                // 127.5 + 0.5 = 128.
                                tmp[k] = (double)colors[j * compCount + k] / 255.0;
                            }
                            img.ColorSpace.UncheckTreeNode(tmp, 0, _cs, 0);
                            if (img.ColorSpace.NavigateWindow == PdfColorSpaceType.Rgb)
                            {
                                gray = 0.21 * _cs[0] + 0.72 * _cs[1] + 0.07 * _cs[2];
                            }
                            else if (img.ColorSpace.NavigateWindow == PdfColorSpaceType.Cmyk)
                            {
                                PdfColorUtility.ConvertCmykToRgb(_cs, 0, ref r, ref g, ref b);
                                gray = 0.21 * r + 0.72 * g + 0.07 * b;
                            }
                            else if (img.ColorSpace.NavigateWindow == PdfColorSpaceType.Gray)
                            {
                                gray = _cs[0];
                            }
                            outputData.WriteByte((byte)(gray * 255.0 + 0.5));
                        }
                    }
                }
            }

            // Rewinds the buffer so that it is read from its first pixel.
            outputData.Position = 0;
            PdfCosStream grayImage = new PdfCosStream();
            grayImage[PdfNames.Type] = PdfNames.XObject;
            grayImage[PdfNames.Subtype] = PdfNames.Image;
            grayImage[PdfNames.Width] = new PdfCosNumber(img.Width);
            grayImage[PdfNames.Height] = new PdfCosNumber(img.Height);
            grayImage[PdfNames.ColorSpace] = PdfNames.DeviceGray;
            grayImage[PdfNames.BitsPerComponent] = new PdfCosNumber(8);

            if (preserveMask)
            {
                // With preserveMask the bytes are run through Filter.DisconnectDomain and
                // FlateDecode is declared. Without it the raw bytes are stored with no Filter
                // entry, which is what the inline-image path reads back through DecodedStream.
                grayImage[PdfNames.Filter] = PdfNames.FlateDecode;
                grayImage.InternalStream = Filter.DisconnectDomain(outputData);
            }
            else
            {
                grayImage.InternalStream = outputData;
            }

            return grayImage;
        }
    }
}
