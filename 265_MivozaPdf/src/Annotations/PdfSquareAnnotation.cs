/*
 * Models a square annotation and generates its own appearance stream. The border colour lives in
 * /C, the fill colour in /IC and the border width in /W of the /BS dictionary. The setters write
 * their entry and call UpdateAppearance, which rebuilds a form XObject from the current colours,
 * width, opacity, rectangle and rotation and installs it as /AP /N. Appearance generation reads
 * only these properties, so a change to any of them needs a following UpdateAppearance call to
 * become visible.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Annotations
{
    public class PdfSquareAnnotation : PdfMarkupAnnotation
    {
        /// <summary>
        /// New annotations default to a 1 by 1 rectangle at the origin and a red RGB border with no
        /// /IC, so the first appearance is a stroked outline of the default width 1.
        /// </summary>
        public PdfSquareAnnotation() : base()
        {
            AnnotationDictionary[PdfNames.Subtype] = PdfNames.Square;
            AnnotationDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { 0.0, 0.0, 1.0, 1.0 });
            AnnotationDictionary[PdfNames.C] = new PdfCosArray(new double[] { 1.0, 0.0, 0.0 });
            annotationType = PdfAnnotationType.Square;
            UpdateAppearance();
        }

        /// <summary>
        /// A loaded annotation keeps its stored appearance; none is generated until a property
        /// setter calls UpdateAppearance.
        /// </summary>
        internal PdfSquareAnnotation(PdfCosDictionary dictionary) : base(dictionary)
        {
            annotationType = PdfAnnotationType.Square;
        }
        public PdfColor InteriorColor
        {
            get
            {
                PdfColor color = null;
                PdfCosArray colorArray = AnnotationDictionary[PdfNames.IC] as PdfCosArray;
                if (colorArray != null)
                {
                    double[] array = colorArray.UnregisterDirectory();
                    switch (array.Length)
                    {
                        case 1:
                            {
                                color = new PdfGrayColor(array[0]);
                                break;
                            }
                        case 3:
                            {
                                color = new PdfRgbColor((byte)(((255.0 * array[0]) + 0.5)), (byte)(((255.0 * array[1]) + 0.5)), (byte)(((255.0 * array[2]) + 0.5)));
                                break;
                            }
                        case 4:
                            {
                                color = new PdfCmykColor(array[0], array[1], array[2], array[3]);
                                break;
                            }
                    }
                }
                return color;
            }
            set
            {
                // When != reports no change against the current colour, both the write and the
                // appearance rebuild are skipped.
                if (InteriorColor != value)
                {
                    if (value != null)
                    {
                        if (value.ColorSpace.Type != PdfColorSpaceType.Gray)
                        {
                            if (value.ColorSpace.Type != PdfColorSpaceType.Rgb)
                            {
                                if (value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                                {
                                    throw new System.ArgumentOutOfRangeException("InteriorColor", "InteriorColor must be Gray, RGB or CMYK.");
                                }
                            }
                        }
                        double[] components = value.ComponentValues;
                        AnnotationDictionary[PdfNames.IC] = new PdfCosArray(components);
                    }
                    else
                    {
                        // Null assigns null to /IC, after which UpdateAppearance paints no fill.
                        AnnotationDictionary[PdfNames.IC] = null;
                    }
                    UpdateAppearance();
                }
            }
        }
        public PdfColor BorderColor
        {
            get
            {
                PdfColor color = null;
                PdfCosArray colorArray = AnnotationDictionary[PdfNames.C] as PdfCosArray;
                if (colorArray != null)
                {
                    double[] array = colorArray.UnregisterDirectory();
                    switch (array.Length)
                    {
                        case 1:
                            {
                                color = new PdfGrayColor(array[0]);
                                break;
                            }
                        case 3:
                            {
                                color = new PdfRgbColor((byte)(((255.0 * array[0]) + 0.5)), (byte)(((255.0 * array[1]) + 0.5)), (byte)(((255.0 * array[2]) + 0.5)));
                                break;
                            }
                        case 4:
                            {
                                color = new PdfCmykColor(array[0], array[1], array[2], array[3]);
                                break;
                            }
                    }
                }
                return color;
            }
            set
            {
                // Unlike InteriorColor, this setter has no change check, so every assignment
                // rebuilds the appearance. Null assigns null to /C, and the outline is then not
                // stroked.
                if (value != null)
                {
                    if (value.ColorSpace.Type != PdfColorSpaceType.Gray)
                    {
                        if (value.ColorSpace.Type != PdfColorSpaceType.Rgb)
                        {
                            if (value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                            {
                                throw new System.ArgumentOutOfRangeException("BorderColor", "BorderColor must be Gray, RGB or CMYK.");
                            }
                        }
                    }
                    double[] components = value.ComponentValues;
                    AnnotationDictionary[PdfNames.C] = new PdfCosArray(components);
                }
                else
                {
                    AnnotationDictionary[PdfNames.C] = null;
                }
                UpdateAppearance();
            }
        }
        public double BorderWidth
        {
            get
            {
                // Width defaults to 1.0 when /BS is absent; when /BS exists, ToggleOptions is
                // given 1 for /W.
                double width = 1.0;
                PdfCosDictionary borderStyle = AnnotationDictionary[PdfNames.BS] as PdfCosDictionary;
                if (borderStyle != null)
                {
                    width = borderStyle.ToggleOptions("/W", 1);
                }
                return width;
            }
            set
            {
                // Zero is allowed and means no stroke in UpdateAppearance; only negative values
                // throw.
                if (value < 0)
                {
                    throw new System.ArgumentOutOfRangeException("BorderWidth");
                }
                if (value != BorderWidth)
                {
                    PdfCosDictionary borderStyle = AnnotationDictionary[PdfNames.BS] as PdfCosDictionary;
                    if (borderStyle == null)
                    {
                        // A /BS dictionary is created on first use, with its /S entry set to
                        // PdfNames.S, and the new width is then written into it.
                        borderStyle = new PdfCosDictionary();
                        AnnotationDictionary[PdfNames.BS] = borderStyle;
                        borderStyle[PdfNames.S] = PdfNames.S;
                    }
                    borderStyle[PdfNames.W] = new PdfCosNumber(value);
                    UpdateAppearance();
                }
            }
        }
        /// <summary>
        /// Setting the rectangle goes through the base implementation and then regenerates the
        /// appearance, whose BBox is derived from that rectangle.
        /// </summary>
        internal override PdfStandardRectangle DisableComponent
        {
            get
            {
                return base.DisableComponent;
            }
            set
            {
                base.DisableComponent = value;
                UpdateAppearance();
            }
        }

        /// <summary>
        /// Rebuilds /AP /N from scratch on each call, replacing the previous appearance stream and
        /// the cached appearance object.
        /// </summary>
        internal override void UpdateAppearance()
        {
            var appearanceStream = new PdfCosStream();
            appearanceStream[PdfNames.Type] = PdfNames.XObject;
            appearanceStream[PdfNames.Subtype] = PdfNames.Form;
            appearanceStream[PdfNames.FormType] = new PdfCosNumber(1);
            var procSet = new PdfCosArray();
            procSet.Add(PdfNames.PDF);
            var resources = new PdfCosDictionary();
            resources[PdfNames.ProcSet] = procSet;
            string text = "";
            // An ExtGState named /Opacity is added and selected at the start of the content only
            // for opacity from 0 up to but not including 1. Full opacity writes no graphics state,
            // and negative values are ignored.
            if (Opacity < 1.0)
            {
                if (Opacity >= 0.0)
                {
                    var extGState = new PdfCosDictionaryContainer();
                    extGState[PdfNames.Type] = PdfNames.ExtGState;
                    extGState[PdfNames.CA] = new PdfCosNumber(Opacity);
                    extGState[PdfNames.ca] = new PdfCosNumber(Opacity);
                    var extGStates = new PdfCosDictionary();
                    extGStates["/Opacity"] = extGState;
                    resources[PdfNames.ExtGState] = extGStates;
                    text = "/Opacity gs\r\n";
                }
            }
            appearanceStream[PdfNames.Resources] = resources;
            PdfStandardRectangle rectangle = DisableComponent;
            double width = rectangle.Width;
            double height = rectangle.Height;
            int rotation = base.Rotation;
            // For quarter-turn rotations, width and height are swapped: a 100 wide, 50 high
            // rectangle at rotation 90 gives a BBox of 0 0 50 100. The matrix built from that box
            // and angle goes into /Matrix.
            if (rotation == 90 || rotation == -90 || rotation == 270 || rotation == -270)
            {
                width = rectangle.Height;
                height = rectangle.Width;
            }
            double[] boundingBox = new double[]
            {
                0.0,
                0.0,
                width,
                height
            };
            appearanceStream[PdfNames.BBox] = new PdfCosArray(boundingBox);
            double[] matrix = DialogStream.GetPageRotationMatrix(boundingBox, rotation);
            appearanceStream[PdfNames.Matrix] = new PdfCosArray(matrix);
            appearanceStream.InternalStream = new PdfBlockStream();
            BookmarkHelper.WriteText(appearanceStream.InternalStream, text);
            double borderWidth = BorderWidth;
            // Painting operators indexed by what is drawn: 0 nothing, 1 fill only (f), 2 stroke
            // only (S), 3 fill and stroke (B).
            string[] array = new string[]
            {
                "",
                "f",
                "S",
                "B"
            };
            int operatorIndex = 0;
            // A border counts only with both a colour and a positive width, and sets the index to
            // 2. An interior colour adds 1, so both give 3 and B. With neither, index 0 leaves the
            // rectangle path unpainted.
            if (BorderColor != null && borderWidth > 0.0)
            {
                // doubleBuffer is reused for both colours; each set of components is written out
                // before the buffer is refilled.
                int borderComponentCount = BorderColor.WriteComponents(doubleBuffer, 0);
                BookmarkHelper.WriteDeviceColor(appearanceStream.InternalStream, doubleBuffer, 0, borderComponentCount, true);
                operatorIndex = 2;
            }
            if (InteriorColor != null)
            {
                int interiorComponentCount = InteriorColor.WriteComponents(doubleBuffer, 0);
                BookmarkHelper.WriteDeviceColor(appearanceStream.InternalStream, doubleBuffer, 0, interiorComponentCount, false);
                operatorIndex++;
            }
            // The line width operator is emitted only for a positive width.
            if (borderWidth > 0.0)
            {
                BookmarkHelper.WriteNumbers(appearanceStream.InternalStream, new double[]
                {
                    borderWidth
                });
                BookmarkHelper.WriteText(appearanceStream.InternalStream, "w\n");
            }
            // The path is inset by half the border width on each side so the stroke, centred on
            // the path, stays inside the BBox. Width 100, height 50 and border 2 give 1 1 98 48
            // re, whose stroke covers 0 to 100 by 0 to 50.
            BookmarkHelper.WriteNumbers(appearanceStream.InternalStream, new double[]
            {
                borderWidth / 2.0,
                borderWidth / 2.0,
                width - borderWidth,
                height - borderWidth
            });
            BookmarkHelper.WriteText(appearanceStream.InternalStream, "re\n");
            BookmarkHelper.WriteText(appearanceStream.InternalStream, array[operatorIndex] + "\n");
            // The finished content is passed through Filter.DisconnectDomain and labelled
            // /FlateDecode before it is installed.
            appearanceStream.InternalStream = Filter.DisconnectDomain(appearanceStream.InternalStream);
            appearanceStream[PdfNames.Filter] = PdfNames.FlateDecode;
            // A new /AP holding only /N replaces any earlier appearance dictionary, and the
            // appearance field is refreshed to wrap the same stream.
            var appearanceDictionary = new PdfCosDictionary();
            appearanceDictionary[PdfNames.N] = appearanceStream;
            AnnotationDictionary[PdfNames.AP] = appearanceDictionary;
            appearance = new PdfAnnotationAppearance(appearanceStream);
        }
    }
}
