/*
 * Builds a circle or ellipse markup annotation and its normal appearance stream. Interior color,
 * border color and border width are stored in the annotation dictionary's IC, C and BS entries.
 * Every setter and the rectangle setter call UpdateAppearance, which writes drawing commands into
 * a fresh compressed Form XObject and stores it under AP N. The path is made of four cubic Bézier
 * curves fitted inside the rectangle, inset by the border width.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Graphics;


namespace Mivoza.Pdf.Annotations
{
    /// <summary>
    /// Represents circle annotation.
    /// <para />Defines the location of an ellipse or circle on the page. The ellipse is inscribed within the annotation rectangle.
    /// </summary>
    public class PdfCircleAnnotation : PdfMarkupAnnotation
    {
        /// <summary>
        /// Initializes new instance of PdfCircleAnnotation class.
        /// </summary>
        public PdfCircleAnnotation()
        {
            // A new annotation starts with a 1 by 1 rectangle and an RGB border of 1 0 0, and gets
            // an appearance at once.
            this.AnnotationDictionary[PdfNames.Subtype] = PdfNames.Circle;
            this.AnnotationDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
            this.AnnotationDictionary[PdfNames.C] = new PdfCosArray(new double[] { 1, 0, 0 });
            annotationType = PdfAnnotationType.Circle;
            UpdateAppearance();
        }

        /// <summary>
        /// Wraps an existing dictionary and keeps its current appearance rather than rebuilding it.
        /// </summary>
        internal PdfCircleAnnotation(PdfCosDictionary addressPosition) : base(addressPosition)
        {
            annotationType = PdfAnnotationType.Circle;
        }

        /// <summary>
        /// Gets or sets the circle's interior color.
        /// </summary>
        /// <remarks>
        /// <para>If the interior color is not specified, the circle is not filled.</para>
        /// <para>Using Gray (1), RGB (3) or CMYK (4) color spaces are supported.</para>
        /// </remarks>
        public PdfColor InteriorColor
        {
            get
            {
                PdfColor result = null;
                PdfCosArray arr = this.AnnotationDictionary[PdfNames.IC] as PdfCosArray;
                if (arr != null)
                {
                    // The array length picks the color space: 1 is gray, 3 is RGB, 4 is CMYK, and
                    // any other length gives null.
                    double[] arrByteToDouble = arr.UnregisterDirectory();
                    switch (arrByteToDouble.Length)
                    {
                        case 1:
                            result = new PdfGrayColor(arrByteToDouble[0]);
                            break;
                        case 3:
                            // RGB components in 0..1 are scaled to bytes with rounding, e.g. 0.5
                            // gives 128.
                            result = new PdfRgbColor((byte)(255 * arrByteToDouble[0] + 0.5), (byte)(255 * arrByteToDouble[1] + 0.5), (byte)(255 * arrByteToDouble[2] + 0.5));
                            break;
                        case 4:
                            result = new PdfCmykColor(arrByteToDouble[0], arrByteToDouble[1], arrByteToDouble[2], arrByteToDouble[3]);
                            break;
                    }
                }
                return result;
            }
            set
            {
                // Only an actual change rebuilds the appearance.
                if (InteriorColor != value)
                {
                    if (value != null)                    
                    {
                        // Any color space other than gray, RGB or CMYK is rejected before the
                        // dictionary is touched.
                        if (value.ColorSpace.Type != PdfColorSpaceType.Gray
                            && value.ColorSpace.Type != PdfColorSpaceType.Rgb
                            && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                        {
                            throw new ArgumentOutOfRangeException("InteriorColor", "InteriorColor must be Gray, RGB or CMYK.");
                        }
                        double[] valueToDouble = value.ComponentValues;
                        this.AnnotationDictionary[PdfNames.IC] = new PdfCosArray(valueToDouble);
                    }
                    else
                    {
                        // A null value removes IC, so the circle is drawn without fill.
                        AnnotationDictionary[PdfNames.IC] = null;
                    }
                    UpdateAppearance();
                }
            }
        }

        /// <summary>
        /// Gets or sets color of the border.
        /// </summary>
        /// <remarks>
        /// <para>Using Gray (1), RGB (3) or CMYK (4) color spaces are supported.</para>
        /// </remarks>
        public PdfColor BorderColor
        {
            get
            {
                PdfColor result = null;
                PdfCosArray arr = this.AnnotationDictionary[PdfNames.C] as PdfCosArray;
                if (arr != null)
                {
                    double[] arrByteToDouble = arr.UnregisterDirectory();
                    switch (arrByteToDouble.Length)
                    {
                        case 1:
                            result = new PdfGrayColor(arrByteToDouble[0]);
                            break;
                        case 3:
                            result = new PdfRgbColor((byte)(255 * arrByteToDouble[0] + 0.5), (byte)(255 * arrByteToDouble[1] + 0.5), (byte)(255 * arrByteToDouble[2] + 0.5));
                            break;
                        case 4:
                            result = new PdfCmykColor(arrByteToDouble[0], arrByteToDouble[1], arrByteToDouble[2], arrByteToDouble[3]);
                            break;
                    }
                }
                return result;
            }
            set
            {
                // Unlike InteriorColor, every assignment rebuilds the appearance, even one that
                // repeats the current value.
                if (value != null)
                {
                    if (value.ColorSpace.Type != PdfColorSpaceType.Gray
                        && value.ColorSpace.Type != PdfColorSpaceType.Rgb
                        && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                    {
                        throw new ArgumentOutOfRangeException("BorderColor", "BorderColor must be Gray, RGB or CMYK.");
                    }
                    double[] valueToDouble = value.ComponentValues;
                    this.AnnotationDictionary[PdfNames.C] = new PdfCosArray(valueToDouble);
                }
                else
                {
                    // With no C entry the border is not stroked.
                    AnnotationDictionary[PdfNames.C] = null;
                }
                UpdateAppearance();
            }
        }

        /// <summary>
        /// Gets or sets border withd.
        /// </summary>
        public double BorderWidth
        {
            get
            {
                // Width is 1 when there is no BS dictionary; otherwise it is read through
                // ToggleOptions with 1 passed in.
                double w = 1;
                PdfCosDictionary bs = AnnotationDictionary[PdfNames.BS] as PdfCosDictionary;
                if (bs != null)
                {
                    w = bs.ToggleOptions("/W", 1);
                }
                return w;
            }
            set
            {
                // Negative widths throw; zero is allowed and drops the border from the appearance.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("BorderWidth");
                }
                if (value != BorderWidth)
                {
                    PdfCosDictionary bs = AnnotationDictionary[PdfNames.BS] as PdfCosDictionary;
                    // A BS dictionary is created on first set.
                    if (bs == null)
                    {
                        bs = new PdfCosDictionary();
                        AnnotationDictionary[PdfNames.BS] = bs;
                        bs[PdfNames.S] = PdfNames.S;
                    }
                    bs[PdfNames.W] = new PdfCosNumber(value);
                    UpdateAppearance();
                }
            }
        }

        /// <summary>
        /// Gets or sets the annotation rectangle.
        /// </summary>
        /// <remarks>
        /// <para>Setting the rectangle rebuilds the annotation appearance.</para>
        /// </remarks>
        internal override Graphics.PdfStandardRectangle DisableComponent
        {
            get { return base.DisableComponent; }
            set
            {
                // The new rectangle is stored first, because UpdateAppearance reads it for the box
                // size.
                base.DisableComponent = value;
                UpdateAppearance();
            }
        }
        
        internal override void UpdateAppearance()
        {
            int workingSafeEntry;
            // Each call builds a whole new stream, so nothing from the previous appearance
            // survives.
            PdfCosStream appearance = new PdfCosStream();
            appearance[PdfNames.Type] = PdfNames.XObject;
            appearance[PdfNames.Subtype] = PdfNames.Form;
            appearance[PdfNames.FormType] = new PdfCosNumber(1);
            PdfCosArray procSet = new PdfCosArray();
            procSet.Add(PdfNames.PDF);
            PdfCosDictionary resources = new PdfCosDictionary();
            resources[PdfNames.ProcSet] = procSet;
            string opacityCommand = "";
            // Opacity in 0 up to but not including 1 adds a graphics state named Opacity with both
            // CA and ca, applied by the first command in the stream; at 1 or outside that range no
            // state is written.
            if (this.Opacity < 1 && this.Opacity >= 0)
            {
                PdfCosDictionaryContainer opacity = new PdfCosDictionaryContainer();
                opacity[PdfNames.Type] = PdfNames.ExtGState;
                opacity[PdfNames.CA] = new PdfCosNumber(this.Opacity);
                opacity[PdfNames.ca] = new PdfCosNumber(this.Opacity);
                PdfCosDictionary opacitySub = new PdfCosDictionary();
                opacitySub["/Opacity"] = opacity;
                resources[PdfNames.ExtGState] = opacitySub;
                opacityCommand = "/Opacity gs\r\n";
            }
            appearance[PdfNames.Resources] = resources;
            PdfStandardRectangle dRect = this.DisableComponent;
            double w = dRect.Width;
            double h = dRect.Height;
            int rotate = this.Rotation;
            // For rotations of 90 or 270 degrees either way, width and height swap so the box
            // matches the turned page. E.g. a 100 by 40 rectangle at 90 gives a 40 by 100 box.
            if (rotate == 90 || rotate == -90 || rotate == 270 || rotate == -270)
            {
                w = dRect.Height;
                h = dRect.Width;
            }
            double[] bBox = new double[] { 0, 0, w, h };
            appearance[PdfNames.BBox] = new PdfCosArray(bBox);
            // The matrix comes from the box and rotation, so the drawing is turned with the page.
            double[] matrix = Mivoza.Pdf.NETStandard.DialogStream.GetPageRotationMatrix(bBox, rotate);
            appearance[PdfNames.Matrix] = new PdfCosArray(matrix);
            appearance.InternalStream = new PdfBlockStream();
            Mivoza.Pdf.NETStandard.BookmarkHelper.WriteText(appearance.InternalStream, opacityCommand);
            double borderWidth = this.BorderWidth;
            // The fill and stroke choice is an index into this table: a border sets 2 and an
            // interior color adds 1. Border only gives S, interior only gives f, both give B, and
            // neither gives an empty line, so nothing is painted.
            string[] pdfCommands = new string[] { "", "f", "S", "B" };
            int pdfCommandsIndex = 0;
            // The border is only drawn when it has both a color and a positive width.
            if (this.BorderColor != null && borderWidth > 0)
            {
                // Components go into doubleBuffer; the returned count tells WriteDeviceColor how
                // many to emit. The true flag marks this as the border color.
                workingSafeEntry = this.BorderColor.WriteComponents(doubleBuffer, 0);
                Mivoza.Pdf.NETStandard.BookmarkHelper.WriteDeviceColor(appearance.InternalStream, doubleBuffer, 0, workingSafeEntry, true);
                pdfCommandsIndex = 2;
            }
            if (this.InteriorColor != null)
            {
                workingSafeEntry = this.InteriorColor.WriteComponents(doubleBuffer, 0);
                // The false flag marks this as the fill color.
                Mivoza.Pdf.NETStandard.BookmarkHelper.WriteDeviceColor(appearance.InternalStream, doubleBuffer, 0, workingSafeEntry, false);
                pdfCommandsIndex++;
            }
            // The w operator sets line width only for positive widths.
            if (borderWidth > 0)
            {
                Mivoza.Pdf.NETStandard.BookmarkHelper.WriteNumbers(appearance.InternalStream, new double[] { borderWidth });
                Mivoza.Pdf.NETStandard.BookmarkHelper.WriteText(appearance.InternalStream, "w\n");
            }
            // Control points sit at this fraction of each radius so each quarter of the ellipse is
            // closely fitted by one cubic curve.
            double k = 0.5522999763488770d;
            double centerX = w / 2;
            double centerY = h / 2;
            // The radii leave half the border width plus one unit of margin on each side. E.g. w
            // 100 and border 2 give a = 48 around centerX 50, spanning 2 to 98.
            double a = (w - borderWidth) / 2 - 1;
            double b = (h - borderWidth) / 2 - 1;
            // The path starts at the rightmost point and runs counter-clockwise through top, left
            // and bottom back to the start.
            Mivoza.Pdf.NETStandard.BookmarkHelper.WriteNumbers(appearance.InternalStream, new double[] { centerX + a, centerY });    //m
            Mivoza.Pdf.NETStandard.BookmarkHelper.WriteText(appearance.InternalStream, "m\n");
            Mivoza.Pdf.NETStandard.BookmarkHelper.WriteNumbers(appearance.InternalStream, new double[] { centerX + a, centerY + b * k, centerX + a * k, centerY + b, centerX, centerY + b });    //c     
            Mivoza.Pdf.NETStandard.BookmarkHelper.WriteText(appearance.InternalStream, "c\n");
            Mivoza.Pdf.NETStandard.BookmarkHelper.WriteNumbers(appearance.InternalStream, new double[] { centerX - a * k, centerY + b, centerX - a, centerY + b * k, centerX - a, centerY });   //c     
            Mivoza.Pdf.NETStandard.BookmarkHelper.WriteText(appearance.InternalStream, "c\n");
            Mivoza.Pdf.NETStandard.BookmarkHelper.WriteNumbers(appearance.InternalStream, new double[] { centerX - a, centerY - b * k, centerX - a * k, centerY - b, centerX, centerY - b });  //c     
            Mivoza.Pdf.NETStandard.BookmarkHelper.WriteText(appearance.InternalStream, "c\n");
            Mivoza.Pdf.NETStandard.BookmarkHelper.WriteNumbers(appearance.InternalStream, new double[] { centerX + a * k, centerY - b, centerX + a, centerY - b * k, centerX + a, centerY });    //c     
            Mivoza.Pdf.NETStandard.BookmarkHelper.WriteText(appearance.InternalStream, "c\n");
            // The chosen paint operator ends the path.
            Mivoza.Pdf.NETStandard.BookmarkHelper.WriteText(appearance.InternalStream, pdfCommands[pdfCommandsIndex] + "\n");
            // The stream is passed through Filter.DisconnectDomain and marked FlateDecode to
            // match.
            appearance.InternalStream = Filter.DisconnectDomain(appearance.InternalStream);
            appearance[PdfNames.Filter] = PdfNames.FlateDecode;
            // The stream becomes the only normal appearance, replacing any AP entry already in the
            // dictionary.
            PdfCosDictionary appearanceHolder = new PdfCosDictionary();
            appearanceHolder[PdfNames.N] = appearance;
            this.AnnotationDictionary[PdfNames.AP] = appearanceHolder;
            this.appearance = new PdfAnnotationAppearance(appearance);   
        }
    }
}
