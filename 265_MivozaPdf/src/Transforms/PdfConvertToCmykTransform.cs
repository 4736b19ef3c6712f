/*
 * Rewrites a page's content stream operators so that the colors they set, and the images they
 * draw, come out in DeviceCMYK. TransformOperator is called once per operator and appends that
 * operator, or a replacement for it, to the output list; before the first one it emits CMYK black
 * for stroke and fill. Two stacks follow q and Q so that later color operands can be converted
 * from the space they were written in, even after their cs or CS was rewritten. Images are decoded
 * and converted per pixel into 8-bit CMYK streams, while indexed images only get a new CMYK color
 * table. A cache keyed by container and name avoids resolving the same color space resource twice.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Imaging;

namespace Mivoza.Pdf.Transforms
{
    /// <summary>
    /// Represents PDF to CMYK color space transform.
    /// </summary>
    public partial class PdfConvertToCmykTransform : PdfPageTransform
    {
        // color space stack
        private List<PdfColorSpace> strokeColorSpaceStack;
        /// <summary>
        /// Like the stroke stack, this holds one entry for the base level plus one per open q. The
        /// top is the space that incoming operands are read in, which is the original space even
        /// after the cs operator itself was rewritten to DeviceCMYK.
        /// </summary>
        private List<PdfColorSpace> fillColorSpaceStack;
        /// <summary>
        /// Scratch output for every ConvertToDeviceColor call in this class. Each caller reads it
        /// right after filling it, so the conversions must not interleave.
        /// </summary>
        private double[] colors;
        // color spaces from resources
        private Dictionary<PdfContentStreamContainer, Dictionary<PdfCosName, PdfColorSpace>> previousColorSpaces;

        // CMYK black
        private bool chromaticityColorState;

        /// <summary>
        /// Initializes new instance of <b>PdfConvertToCmykTransform</b> class.
        /// </summary>
        public PdfConvertToCmykTransform()
        {
            // Both stacks start with DeviceGray, the initial color space of the PDF graphics
            // state, so an SC or sc that comes before any cs or CS still has a space to convert
            // from.
            strokeColorSpaceStack = new List<PdfColorSpace>();
            strokeColorSpaceStack.Add(new PdfGrayColorSpace());
            fillColorSpaceStack = new List<PdfColorSpace>();
            fillColorSpaceStack.Add(new PdfGrayColorSpace());
            // The outer key is the container being transformed, because the same name such as /CS0
            // can point to different resources in a page and in a form XObject.
            previousColorSpaces = new Dictionary<PdfContentStreamContainer, Dictionary<PdfCosName, PdfColorSpace>>();
            colors = new double[8];
            // Starts true so that the first call to TransformOperator emits the CMYK black prefix.
            chromaticityColorState = true;
        }

        #region TransformOperator

        /// <summary>
        /// Transforms the operator.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="output">The output.</param>
        protected override void TransformOperator(PdfContentStreamOperator input, List<PdfContentStreamOperator> output)
        {
            // This runs before the first operator is handled. The flag is cleared below and is not
            // set again here, so the prefix appears once per instance.
            if (chromaticityColorState == true)
            {
                PdfSetStrokeColorSpaceOperator setStrokeColorSpaceOperator = new PdfSetStrokeColorSpaceOperator(PdfNames.DeviceCMYK);
                output.Add(setStrokeColorSpaceOperator);

                // The operands 0 0 0 1 are pure black ink, matching the black that DeviceGray
                // starts with, so the default colors look the same once the stream is in CMYK.
                PdfSetStrokeColorOperator setStrokeColorOperator = new PdfSetStrokeColorOperator(new double[] { 0, 0, 0, 1 });
                output.Add(setStrokeColorOperator);

                PdfSetFillColorSpaceOperator setFillColorSpaceOperator = new PdfSetFillColorSpaceOperator(PdfNames.DeviceCMYK);
                output.Add(setFillColorSpaceOperator);

                PdfSetFillColorOperator setFillColorOperator = new PdfSetFillColorOperator(new double[] { 0, 0, 0, 1 });
                output.Add(setFillColorOperator);

                chromaticityColorState = false;
            }

            // color space stack handling
            if (input.Type == PdfContentStreamOperatorType.SaveGraphicsState)
            {
                // q pushes the current top again. A cs inside the q...Q pair then replaces only
                // the new top, and Q brings back the outer space.
                strokeColorSpaceStack.Add(strokeColorSpaceStack[strokeColorSpaceStack.Count - 1]);
                fillColorSpaceStack.Add(fillColorSpaceStack[fillColorSpaceStack.Count - 1]);
            }
            else if (input.Type == PdfContentStreamOperatorType.RestoreGraphicsState)
            {
                // The Count > 1 checks mean an unbalanced Q never removes the base entry, so the
                // top-of-stack lookups below always find an element.
                if (strokeColorSpaceStack.Count > 1)
                {
                    strokeColorSpaceStack.RemoveAt(strokeColorSpaceStack.Count - 1);
                }
                if (fillColorSpaceStack.Count > 1)
                {
                    fillColorSpaceStack.RemoveAt(fillColorSpaceStack.Count - 1);
                }
            }
            else if (input.Type == PdfContentStreamOperatorType.SetStrokeColorSpace || input.Type == PdfContentStreamOperatorType.SetFillColorSpace)
            {
                PdfColorSpace colorSpace = null;
                PdfCosName colorSpaceID = null;
                {
                    // The operator object is cast to find the name. A stroke operator gives
                    // ColorSpaceID directly; anything else is read as a fill operator.
                    PdfSetStrokeColorSpaceOperator setStrokeColorSpaceOperator = input as PdfSetStrokeColorSpaceOperator;
                    if (setStrokeColorSpaceOperator != null)
                    {
                        colorSpaceID = setStrokeColorSpaceOperator.ColorSpaceID;
                    }
                    else
                    {
                        PdfSetFillColorSpaceOperator setFillColorSpaceOperator = input as PdfSetFillColorSpaceOperator;
                        colorSpaceID = setFillColorSpaceOperator.ColorSpaceID;
                    }
                }

                // The inner dictionary is created on first use for each container.
                if (!previousColorSpaces.ContainsKey(Context))
                {
                    previousColorSpaces[Context] = new Dictionary<PdfCosName, PdfColorSpace>();
                }

                Dictionary<PdfCosName, PdfColorSpace> previousColorSpacesDictionary = previousColorSpaces[Context];

                // A cached entry skips all resolution. Only spaces that resolved to non-null are
                // stored (see the end of this branch), so a name that cannot be resolved is looked
                // up again on every use.
                if (previousColorSpacesDictionary.ContainsKey(colorSpaceID))
                {
                    colorSpace = previousColorSpacesDictionary[colorSpaceID];
                }
                else
                {
                    // Device color space names and /Pattern are built directly from the name. Any
                    // other name must be looked up in the container's ColorSpace resources.
                    if (colorSpaceID.Value == "/DeviceRGB" || colorSpaceID.Value == "/DeviceCMYK" || colorSpaceID.Value == "/DeviceGray" || colorSpaceID.Value == "/Pattern")
                    {
                        colorSpace = PdfColorSpace.CreateFromCosColorSpace(colorSpaceID);
                    }
                    else
                    {
                        // Named spaces are found under Resources, then ColorSpace, then the name.
                        // If any level is missing, colorSpace stays null: the operator is then
                        // emitted unchanged and both stacks keep their previous top.
                        PdfCosDictionary resourcesDictionary = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
                        if (resourcesDictionary != null)
                        {
                            PdfCosDictionary colorSpaceDictionary = resourcesDictionary[PdfNames.ColorSpace] as PdfCosDictionary;
                            if (colorSpaceDictionary != null)
                            {
                                PdfCosObject colorSpaceObject = colorSpaceDictionary[colorSpaceID];
                                if (colorSpaceObject != null)
                                {
                                    colorSpace = PdfColorSpace.CreateFromCosColorSpace(colorSpaceObject);
                                }
                            }
                        }
                    }
                }

                if (colorSpace != null)
                {
                    // Indexed spaces have their palette built here, before later color conversions
                    // read it.
                    if (colorSpace.Type == PdfColorSpaceType.Indexed)
                    {
                        // ensure color space palette is initialized
                        colorSpace.Init();
                    }

                    if (input.Type == PdfContentStreamOperatorType.SetStrokeColorSpace)
                    {
                        // The stack keeps the original space so that later SC or sc operands can
                        // be converted from it. The emitted operator names DeviceCMYK, to match
                        // the four-component colors written later. Pattern spaces pass through as
                        // they are, so a following SCN that names a pattern stays valid.
                        strokeColorSpaceStack[strokeColorSpaceStack.Count - 1] = colorSpace;
                        if (colorSpace.Type != PdfColorSpaceType.Pattern)
                        {
                            input = new PdfSetStrokeColorSpaceOperator(PdfNames.DeviceCMYK);
                        }
                    }
                    else
                    {
                        fillColorSpaceStack[fillColorSpaceStack.Count - 1] = colorSpace;
                        if (colorSpace.Type != PdfColorSpaceType.Pattern)
                        {
                            input = new PdfSetFillColorSpaceOperator(PdfNames.DeviceCMYK);
                        }
                    }

                    // The space is cached under its original name, including device names, so the
                    // next cs with this name on this container needs no parsing.
                    previousColorSpacesDictionary[colorSpaceID] = colorSpace;
                }
            }
            else if (input.Type == PdfContentStreamOperatorType.SetStrokeColor)
            {
                // The operands are mapped to device components in colors, and the device type
                // picks the CMYK rule. RGB goes through RgbToCmyk, CMYK is copied, and Gray sets K
                // only; for example gray 0.25 gives 0 0 0 0.75. The other three components stay 0
                // from the new array. If no device type matches, all four stay 0.
                double[] componentCMYK = new double[4];
                PdfSetStrokeColorOperator setStrokeColorOperator = input as PdfSetStrokeColorOperator;

                strokeColorSpaceStack[strokeColorSpaceStack.Count - 1].ConvertToDeviceColor(setStrokeColorOperator.ColorComponents, 0, colors, 0);

                if (strokeColorSpaceStack[strokeColorSpaceStack.Count - 1].DeviceType == PdfColorSpaceType.Rgb)
                {
                    PdfColorUtility.RgbToCmyk(colors[0], colors[1], colors[2], out componentCMYK[0], out componentCMYK[1], out componentCMYK[2], out componentCMYK[3]);
                }
                else if (strokeColorSpaceStack[strokeColorSpaceStack.Count - 1].DeviceType == PdfColorSpaceType.Cmyk)
                {
                    for (int i = 0; i < componentCMYK.Length; i++)
                    {
                        componentCMYK[i] = colors[i];
                    }
                }
                else if (strokeColorSpaceStack[strokeColorSpaceStack.Count - 1].DeviceType == PdfColorSpaceType.Gray)
                {
                    componentCMYK[3] = 1 - colors[0];
                }

                // The replacement always carries four operands. That is valid because the matching
                // cs or CS was rewritten to DeviceCMYK.
                input = new PdfSetStrokeColorOperator(componentCMYK);
            }
            else if (input.Type == PdfContentStreamOperatorType.SetFillColor)
            {
                double[] componentCMYK = new double[4];
                PdfSetFillColorOperator setFillColorOperator = input as PdfSetFillColorOperator;

                // Same conversion as the stroke branch, using the top of the fill stack.
                fillColorSpaceStack[fillColorSpaceStack.Count - 1].ConvertToDeviceColor(setFillColorOperator.ColorComponents, 0, colors, 0);
                if (fillColorSpaceStack[fillColorSpaceStack.Count - 1].DeviceType == PdfColorSpaceType.Rgb)
                {
                    PdfColorUtility.RgbToCmyk(colors[0], colors[1], colors[2], out componentCMYK[0], out componentCMYK[1], out componentCMYK[2], out componentCMYK[3]);
                }
                else if (fillColorSpaceStack[fillColorSpaceStack.Count - 1].DeviceType == PdfColorSpaceType.Cmyk)
                {
                    for (int i = 0; i < componentCMYK.Length; i++)
                    {
                        componentCMYK[i] = colors[i];
                    }
                }
                else if (fillColorSpaceStack[fillColorSpaceStack.Count - 1].DeviceType == PdfColorSpaceType.Gray)
                {
                    componentCMYK[3] = 1 - colors[0];
                }

                // Emitted as sc with four CMYK operands, in line with the fill space rewritten to
                // DeviceCMYK.
                input = new PdfSetFillColorOperator(componentCMYK);
            }
            else if (input.Type == PdfContentStreamOperatorType.SetStrokeColorN)
            {
                double[] componentCMYK = new double[4];
                PdfSetStrokeColorNOperator setStrokeColorNOperator = input as PdfSetStrokeColorNOperator;

                // When the current space is Pattern, the cs was not rewritten and the operands
                // name a pattern. The SCN is then passed through unchanged.
                if (strokeColorSpaceStack[strokeColorSpaceStack.Count - 1].Type != PdfColorSpaceType.Pattern)
                {
                    strokeColorSpaceStack[strokeColorSpaceStack.Count - 1].ConvertToDeviceColor(setStrokeColorNOperator.ColorComponents, 0, colors, 0);

                    if (strokeColorSpaceStack[strokeColorSpaceStack.Count - 1].DeviceType == PdfColorSpaceType.Rgb)
                    {
                        PdfColorUtility.RgbToCmyk(colors[0], colors[1], colors[2], out componentCMYK[0], out componentCMYK[1], out componentCMYK[2], out componentCMYK[3]);
                    }
                    else if (strokeColorSpaceStack[strokeColorSpaceStack.Count - 1].DeviceType == PdfColorSpaceType.Cmyk)
                    {
                        for (int i = 0; i < componentCMYK.Length; i++)
                        {
                            componentCMYK[i] = colors[i];
                        }
                    }
                    else if (strokeColorSpaceStack[strokeColorSpaceStack.Count - 1].DeviceType == PdfColorSpaceType.Gray)
                    {
                        componentCMYK[3] = 1 - colors[0];
                    }

                    // An SCN in a non-pattern space becomes a plain SC, because the stroke space
                    // is now DeviceCMYK and needs no extended operands.
                    input = new PdfSetStrokeColorOperator(componentCMYK);
                }
            }
            else if (input.Type == PdfContentStreamOperatorType.SetFillColorN)
            {
                double[] componentCMYK = new double[4];
                PdfSetFillColorNOperator setFillColorNOperator = input as PdfSetFillColorNOperator;

                // The fill twin of the SCN branch above: pattern fills pass through, and others
                // are converted and emitted as sc.
                if (fillColorSpaceStack[fillColorSpaceStack.Count - 1].Type != PdfColorSpaceType.Pattern)
                {
                    fillColorSpaceStack[fillColorSpaceStack.Count - 1].ConvertToDeviceColor(setFillColorNOperator.ColorComponents, 0, colors, 0);
                    if (fillColorSpaceStack[fillColorSpaceStack.Count - 1].DeviceType == PdfColorSpaceType.Rgb)
                    {
                        PdfColorUtility.RgbToCmyk(colors[0], colors[1], colors[2], out componentCMYK[0], out componentCMYK[1], out componentCMYK[2], out componentCMYK[3]);
                    }
                    else if (fillColorSpaceStack[fillColorSpaceStack.Count - 1].DeviceType == PdfColorSpaceType.Cmyk)
                    {
                        for (int i = 0; i < componentCMYK.Length; i++)
                        {
                            componentCMYK[i] = colors[i];
                        }
                    }
                    else if (fillColorSpaceStack[fillColorSpaceStack.Count - 1].DeviceType == PdfColorSpaceType.Gray)
                    {
                        componentCMYK[3] = 1 - colors[0];
                    }

                    input = new PdfSetFillColorOperator(componentCMYK);
                }
            }
            else if (input.Type == PdfContentStreamOperatorType.SetGrayStroke)
            {
                PdfSetGrayStrokeOperator setGrayStrokeOperator = input as PdfSetGrayStrokeOperator;
                // G becomes K with only the black channel set to 1 - gray. For example gray 0.3
                // gives 0 0 0 0.7, and white (1) gives no ink at all.
                input = new PdfSetCmykStrokeOperator(0, 0, 0, 1 - setGrayStrokeOperator.G);
            }
            else if (input.Type == PdfContentStreamOperatorType.SetGrayFill)
            {
                PdfSetGrayFillOperator setGrayFillOperator = input as PdfSetGrayFillOperator;
                input = new PdfSetCmykFillOperator(0, 0, 0, 1 - setGrayFillOperator.G);
            }
            else if (input.Type == PdfContentStreamOperatorType.SetRgbStroke)
            {
                PdfSetRgbStrokeOperator setRgbStrokeOperator = input as PdfSetRgbStrokeOperator;
                // RG operands are always device RGB, so they are converted directly without
                // looking at the stack.
                double[] rgb = new double[] { setRgbStrokeOperator.R, setRgbStrokeOperator.G, setRgbStrokeOperator.B };
                double[] cmyk = new double[4];

                PdfColorUtility.RgbToCmyk(rgb[0], rgb[1], rgb[2], out cmyk[0], out cmyk[1], out cmyk[2], out cmyk[3]);

                input = new PdfSetCmykStrokeOperator(cmyk[0], cmyk[1], cmyk[2], cmyk[3]);
            }
            else if (input.Type == PdfContentStreamOperatorType.SetRgbFill)
            {
                // The fill twin of the RG case: rg becomes k.
                PdfSetRgbFillOperator setRgbFillOperator = input as PdfSetRgbFillOperator;
                double[] rgb = new double[] { setRgbFillOperator.R, setRgbFillOperator.G, setRgbFillOperator.B };
                double[] cmyk = new double[4];

                PdfColorUtility.RgbToCmyk(rgb[0], rgb[1], rgb[2], out cmyk[0], out cmyk[1], out cmyk[2], out cmyk[3]);

                input = new PdfSetCmykFillOperator(cmyk[0], cmyk[1], cmyk[2], cmyk[3]);
            }
            else if (input.Type == PdfContentStreamOperatorType.BeginImageData)
            {
                PdfBeginImageDataOperator beginImageDataOperator = input as PdfBeginImageDataOperator;
                // An inline image carries its color space in its own dictionary, not in the
                // resources.
                PdfColorSpace colorSpace = PdfColorSpace.CreateFromCosColorSpace(beginImageDataOperator.ImageDictionary[PdfNames.ColorSpace]);

                if (colorSpace != null)
                {
                    // Gray inline images are left alone. Every other type, CMYK included, is
                    // re-encoded; images with no data are also skipped.
                    if (colorSpace.Type != PdfColorSpaceType.Gray)
                    {
                        if (beginImageDataOperator.ImageData != null)
                        {
                            // The temporary stream shares the inline dictionary, so the conversion
                            // sees its Width, Height, BitsPerComponent and Filter entries, and can
                            // decode the bytes written here.
                            PdfCosStream imageStream = new PdfCosStream(beginImageDataOperator.ImageDictionary.InternalDictionary);
                            imageStream.InternalStream = new PdfBlockStream();
                            imageStream.InternalStream.Write(beginImageDataOperator.ImageData, 0, beginImageDataOperator.ImageData.Length);

                            // flateDecode is false because the bytes go back inline, not into a
                            // separate stream object.
                            PdfCosStream convertedImageStream = ConvertImageStreamToCmyk(imageStream, colorSpace, false);
                            // DecodedStream is read as a PdfBlockStream, and its bytes replace the
                            // inline data.
                            beginImageDataOperator.ImageData = (convertedImageStream.DecodedStream as PdfBlockStream).ToArray();
                            // The written bytes are unfiltered, so no filter entry may remain.
                            beginImageDataOperator.ImageDictionary[PdfNames.Filter] = null;
                            // The ColorSpace entry is taken from the converted stream. For
                            // converted pixels this is DeviceCMYK.
                            beginImageDataOperator.ImageDictionary[PdfNames.ColorSpace] = convertedImageStream[PdfNames.ColorSpace];
                        }
                    }
                }
            }
            else if (input.Type == PdfContentStreamOperatorType.DisplayXObject)
            {
                // Do operators that draw something other than an image fail this cast and pass
                // through untouched.
                PdfDisplayImageXObjectOperator displayImageXObjectOperator = input as PdfDisplayImageXObjectOperator;
                if (displayImageXObjectOperator != null)
                {
                    PdfCosDictionary resources = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
                    if (resources != null)
                    {
                        PdfCosDictionary xObjects = resources[PdfNames.XObject] as PdfCosDictionary;
                        if (xObjects != null)
                        {
                            // The image is looked up through Resources, then XObject, then the
                            // operator's name. Any missing level skips conversion.
                            PdfCosStream xObject = xObjects[displayImageXObjectOperator.ImageID] as PdfCosStream;
                            if (xObject != null)
                            {
                                PdfColorSpace colorSpace = PdfColorSpace.CreateFromCosColorSpace(xObject[PdfNames.ColorSpace]);
                                if (colorSpace != null)
                                {
                                    if (colorSpace.Type != PdfColorSpaceType.Gray)
                                    {
                                        // CMYK images are skipped, as well as gray ones. Since a
                                        // converted image is stored as DeviceCMYK, a second Do of
                                        // the same name finds it already converted and leaves it.
                                        if (colorSpace.Type != PdfColorSpaceType.Cmyk)
                                        {
                                            PdfCosStream convertedXObject = ConvertImageStreamToCmyk(xObject, colorSpace, true);
                                            // The conversion happens in the container's XObject
                                            // resources, not in the content stream, so the Do
                                            // operator itself goes out unchanged.
                                            xObjects[displayImageXObjectOperator.ImageID] = convertedXObject;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Every branch falls through to here. Each input adds exactly one operator, possibly
            // replaced, after the four-operator prefix on the first call.
            output.Add(input);
        }

        #endregion

        /// <summary>
        /// Cleans up.
        /// </summary>
        protected override void CleanUp()
        {
            PdfCosDictionary resourcesDictionary = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
        }

        /// <summary>
        /// Returns a CMYK version of an image stream. For indexed images, the same stream object is
        /// returned and only its color space object gets a CMYK base and table. For other images, a
        /// new stream is built from the decoded pixels. flateDecode decides whether the new data is
        /// compressed.
        /// </summary>
        private PdfCosStream ConvertImageStreamToCmyk(PdfCosStream imageStream, PdfColorSpace imageStreamColorSpace, bool flateDecode)
        {
            // The soft mask is saved first because the non-indexed branch replaces imageStream
            // with a new stream that has no SMask entry.
            PdfCosDictionary sMask = imageStream[PdfNames.SMask] as PdfCosDictionary;

            if (imageStreamColorSpace.Type == PdfColorSpaceType.Indexed)
            {
                PdfIndexedColorSpace colorSpace = imageStreamColorSpace as PdfIndexedColorSpace;
                // Gray and CMYK bases are left as they are. Any other base is read as three
                // components per palette entry and passed to RgbToCmyk.
                if (colorSpace.BaseColorSpace.DeviceType != PdfColorSpaceType.Gray)
                {
                    if (colorSpace.BaseColorSpace.DeviceType != PdfColorSpaceType.Cmyk)
                    {
                        // ensure palette is initialized
                        colorSpace.Init();
                        double[] palette = colorSpace.Palette;
                        // For example, a 256-entry palette holds 768 values, so len is 256 and
                        // colorTable holds 1024 bytes, four per entry.
                        int len = palette.Length / 3;
                        double[] tempCmyk = new double[4];
                        byte[] colorTable = new byte[len * 4];
                        for (int i = 0; i < len; i++)
                        {
                            PdfColorUtility.RgbToCmyk(palette[3 * i], palette[3 * i + 1], palette[3 * i + 2], out tempCmyk[0], out tempCmyk[1],
                                out tempCmyk[2], out tempCmyk[3]);
                            // Each component in 0..1 is scaled and rounded to a byte. For example,
                            // 0.5 gives 128.0 and then 128, while 1.0 gives 255.5 and then 255.
                            colorTable[4 * i] = (byte)(tempCmyk[0] * 255 + 0.5);
                            colorTable[4 * i + 1] = (byte)(tempCmyk[1] * 255 + 0.5);
                            colorTable[4 * i + 2] = (byte)(tempCmyk[2] * 255 + 0.5);
                            colorTable[4 * i + 3] = (byte)(tempCmyk[3] * 255 + 0.5);
                        }
                        // Base and table are replaced together, so palette indexes in the image
                        // data keep their meaning and need no rewriting.
                        colorSpace.BaseColorSpace = new PdfCmykColorSpace();
                        colorSpace.ColorTable = colorTable;
                    }
                }
            }
            else
            {
                // The samples are decoded first, so that filters are undone before the per-pixel
                // conversion.
                PdfVisualImage image = PdfImageDecoder.Decode(imageStream);
                imageStream = ConvertImageToCmyk(image, flateDecode);
                // The soft mask saved earlier is attached to the new stream. When there was none,
                // the entry is set to null.
                imageStream[PdfNames.SMask] = sMask;
            }

            if (sMask != null)
            {
                // Matte holds a color in the image's original space. It is converted so that it
                // stays consistent with the CMYK pixels now paired with this mask.
                PdfCosArray matte = sMask[PdfNames.Matte] as PdfCosArray;
                if (matte != null)
                {
                    sMask[PdfNames.Matte] = ConvertMatteArrayToCmyk(matte, imageStreamColorSpace);
                }
            }

            return imageStream;
        }

        /// <summary>
        /// Reads every pixel of the decoded image, converts it through its color space to CMYK, and
        /// writes 8-bit CMYK samples into a new image stream that holds only the entries set below.
        /// </summary>
        private PdfCosStream ConvertImageToCmyk(PdfVisualImage image, bool flateDecode)
        {
            // buffer and workBuffer refer to the same array, so the bytes read by the loop are the
            // bytes converted. Each pixel's result then overwrites the first four bytes.
            byte[] buffer = workBuffer;
            PdfBlockStream blockStream = new PdfBlockStream();
            int count = image.ColorSpace.ColorComponentCount;

            // At 8 bits, each component is a whole byte and rows need no padding, so pixels can be
            // read count bytes at a time.
            if (image.BitsPerComponent == 8)
            {
                double[] tempColors = new double[count];
                double[] tempCmyk = new double[4];

                // The loop ends when a read returns fewer than count bytes, so a partial pixel at
                // the end is dropped.
                while (image.ImageStream.Read(workBuffer, 0, count) == count)
                {
                    for (int i = 0; i < count; i++)
                    {
                        // A byte is scaled to 0..1, for example 255 becomes 1.0 and 51 becomes
                        // 0.2.
                        tempColors[i] = buffer[i] / 255.0;
                    }

                    image.ColorSpace.ConvertToDeviceColor(tempColors, 0, colors, 0);
                    if (image.ColorSpace.DeviceType == PdfColorSpaceType.Rgb)
                    {
                        PdfColorUtility.RgbToCmyk(colors[0], colors[1], colors[2], out tempCmyk[0], out tempCmyk[1], out tempCmyk[2], out tempCmyk[3]);
                    }
                    else if (image.ColorSpace.DeviceType == PdfColorSpaceType.Cmyk)
                    {
                        for (int i = 0; i < tempCmyk.Length; i++)
                        {
                            tempCmyk[i] = colors[i];
                        }
                    }
                    else if (image.ColorSpace.DeviceType == PdfColorSpaceType.Gray)
                    {
                        // All four components are set here because tempCmyk is reused across
                        // pixels, and leftover C, M or Y values from an earlier pixel must not
                        // carry over.
                        tempCmyk[0] = tempCmyk[1] = tempCmyk[2] = 0;
                        tempCmyk[3] = 1 - colors[0];
                    }

                    // All the components of the pixel were already copied into tempColors, so
                    // overwriting the start of the buffer loses nothing.
                    buffer[0] = (byte)(tempCmyk[0] * 255 + 0.5);
                    buffer[1] = (byte)(tempCmyk[1] * 255 + 0.5);
                    buffer[2] = (byte)(tempCmyk[2] * 255 + 0.5);
                    buffer[3] = (byte)(tempCmyk[3] * 255 + 0.5);

                    blockStream.Write(buffer, 0, 4);
                }
            }
            else
            {
                // Samples of other depths are packed into bytes, with each row starting on a
                // byte boundary.
                double[] tempColors = new double[count];
                double[] tempCmyk = new double[4];
                byte[] cmykBytes = new byte[4];
                int bpc = image.BitsPerComponent;
                // maxValue is the largest sample value, for example 15 for 4 bits, so that a value
                // of 15 maps to 1.0.
                double maxValue = (1 << bpc) - 1;
                // The row length is rounded up to whole bytes. For example, width 5 with 3
                // components at 4 bits is 60 bits, and (60 + 7) / 8 gives 8 bytes.
                byte[] row = new byte[(image.Width * count * bpc + 7) / 8];
                for (int y = 0; y < image.Height; y++)
                {
                    // A short read stops the conversion, so the output then has fewer rows than
                    // Height says.
                    if (image.ImageStream.Read(row, 0, row.Length) != row.Length)
                    {
                        break;
                    }
                    // bitPos starts again at 0 on each row, so padding bits at the end of the
                    // previous row are skipped.
                    int bitPos = 0;
                    for (int x = 0; x < image.Width; x++)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            int value = 0;
                            for (int b = 0; b < bpc; b++, bitPos++)
                            {
                                // Bits are read most significant first. Bit position 3, for
                                // example, is byte 0 shifted right by 4 and masked to one bit.
                                value = (value << 1) | ((row[bitPos >> 3] >> (7 - (bitPos & 7))) & 1);
                            }
                            tempColors[i] = value / maxValue;
                        }
                        // The shared helper turns the pixel into four rounded CMYK bytes in
                        // cmykBytes.
                        ConvertComponentsToCmykBytes(image.ColorSpace, tempColors, tempCmyk, cmykBytes);
                        blockStream.Write(cmykBytes, 0, 4);
                    }
                }
            }
            // The position is rewound so that FlateEncode, or a later reader of the stream, starts
            // from the first sample.
            blockStream.Position = 0;

            PdfCosStream imageStream = new PdfCosStream();
            imageStream[PdfNames.Type] = PdfNames.XObject;
            imageStream[PdfNames.Subtype] = PdfNames.Image;
            imageStream[PdfNames.Width] = new PdfCosNumber(image.Width);
            imageStream[PdfNames.Height] = new PdfCosNumber(image.Height);
            // The output is always 8-bit DeviceCMYK, whatever the depth of the input.
            imageStream[PdfNames.ColorSpace] = PdfNames.DeviceCMYK;
            imageStream[PdfNames.BitsPerComponent] = new PdfCosNumber(8);
            // When flateDecode is set, the Filter entry and the compressed data are set together,
            // so the dictionary always describes the stored bytes.
            if (flateDecode)
            {
                imageStream[PdfNames.Filter] = PdfNames.FlateDecode;
                imageStream.InternalStream = Filter.FlateEncode(blockStream);
            }
            else
            {
                imageStream.InternalStream = blockStream;
            }

            return imageStream;
        }

        /// <summary>
        /// Converts one pixel from colorSpace into CMYK bytes using the same rules as the 8-bit
        /// path. The caller's buffers are reused for each pixel.
        /// </summary>
        private void ConvertComponentsToCmykBytes(PdfColorSpace colorSpace, double[] tempColors, double[] tempCmyk, byte[] cmykBytes)
        {
            colorSpace.ConvertToDeviceColor(tempColors, 0, colors, 0);
            if (colorSpace.DeviceType == PdfColorSpaceType.Rgb)
            {
                PdfColorUtility.RgbToCmyk(colors[0], colors[1], colors[2], out tempCmyk[0], out tempCmyk[1], out tempCmyk[2], out tempCmyk[3]);
            }
            else if (colorSpace.DeviceType == PdfColorSpaceType.Cmyk)
            {
                for (int i = 0; i < tempCmyk.Length; i++)
                {
                    tempCmyk[i] = colors[i];
                }
            }
            else if (colorSpace.DeviceType == PdfColorSpaceType.Gray)
            {
                // C, M and Y are zeroed on the Gray path because tempCmyk keeps the values of the
                // previous pixel.
                tempCmyk[0] = tempCmyk[1] = tempCmyk[2] = 0;
                tempCmyk[3] = 1 - colors[0];
            }
            for (int i = 0; i < 4; i++)
            {
                // Each component is rounded to the nearest byte, for example 0.7 becomes 179.
                cmykBytes[i] = (byte)(tempCmyk[i] * 255 + 0.5);
            }
        }

        /// <summary>
        /// Converts a Matte color from the image's original space to a four-element CMYK array. If
        /// the device type matches none of the three cases, the result is 0 0 0 0.
        /// </summary>
        private PdfCosArray ConvertMatteArrayToCmyk(PdfCosArray matteArray, PdfColorSpace matteColorSpace)
        {
            double[] cmyk = new double[4];
            // The array's numbers are used as components in matteColorSpace, so their count must
            // fit that space.
            double[] tempColors = matteArray.ToArray();
            matteColorSpace.ConvertToDeviceColor(tempColors, 0, colors, 0);
            if (matteColorSpace.DeviceType == PdfColorSpaceType.Rgb)
            {
                PdfColorUtility.RgbToCmyk(colors[0], colors[1], colors[2], out cmyk[0], out cmyk[1], out cmyk[2], out cmyk[3]);
            }
            else if (matteColorSpace.DeviceType == PdfColorSpaceType.Cmyk)
            {
                for (int i = 0; i < cmyk.Length; i++)
                {
                    cmyk[i] = colors[i];
                }
            }
            else if (matteColorSpace.DeviceType == PdfColorSpaceType.Gray)
            {
                cmyk[0] = cmyk[1] = cmyk[2] = 0;
                cmyk[3] = 1 - colors[0];
            }

            return new PdfCosArray(cmyk);
        }
    }
}
