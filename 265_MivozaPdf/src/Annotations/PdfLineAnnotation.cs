/*
 * Models a PDF line annotation by reading and writing entries of its annotation dictionary: the
 * two endpoints in L, the stroke color in C, the interior color in IC, the width in the BS
 * dictionary and the two end symbols in LE. Each setter that stores a new value finishes by
 * calling UpdateAppearance, which rebuilds a Flate-compressed form XObject from the current
 * entries and stores it as the normal appearance under AP. The point and width setters also
 * recompute Rect as the box around both endpoints, padded by five line widths. The private symbol
 * helpers draw circle or arrow subpaths at an end and return where the line segment itself should
 * begin or end, so the segment meets the symbol instead of crossing it.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NETStandard;
using PdfCos = Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Annotations {
    /// <summary>
    /// Represents a PDF line annotation.
    /// 
    /// The end symbols of a line can be specified using the StartLineSymbol and the EndLineSymbol properties.
    /// 
    /// To change a line annotation from pointing upward to pointing downward:
    /// 
    ///  // Get a line annotation
    ///  PdfLineAnnotation lineAnnotation = (PdfLineAnnotation)annotations[0];
    ///  
    ///  // Swap annotation points
    ///  double X0 = lineAnnotation.StartPoint.X;
    ///  double Y0 = lineAnnotation.StartPoint.Y;
    ///  lineAnnotation.StartPoint = lineAnnotation.EndPoint;
    ///  lineAnnotation.EndPoint = new PdfPoint(X0, Y0);
    /// 
    /// To change the start line symbol to OpenArrow:
    /// 
    ///  // Get a line annotation
    ///  PdfLineAnnotation lineAnnotation = (PdfLineAnnotation)annotations[0];
    ///  
    ///  // Set start symbol
    ///  lineAnnotation.StartLineSymbol = PdfLineEndSymbol.OpenArrow;
    /// 
    /// </summary>
    public class PdfLineAnnotation : PdfMarkupAnnotation {
        /// <summary>
        /// Creates a new, empty, instance of the PdfLineAnnotation class.
        /// </summary>
        public PdfLineAnnotation() {
            // A new annotation starts as a red line (C is RGB 1 0 0) from (0,0) to (1,1), with
            // Rect equal to L; the appearance is built at the end so the annotation has an AP
            // entry before any property is set.
            AnnotationDictionary[PdfCos.PdfNames.Subtype] = PdfCos.PdfNames.Line;
            AnnotationDictionary[PdfCos.PdfNames.C] = new PdfCosArray(new double[] { 1, 0, 0 });
            AnnotationDictionary[PdfCos.PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
            AnnotationDictionary[PdfCos.PdfNames.L] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
            annotationType = PdfAnnotationType.Line;
            this.UpdateAppearance();
        }

        /// <summary>
        /// Wraps an existing annotation dictionary; unlike the public constructor it writes no
        /// defaults and does not call UpdateAppearance, so any appearance already in the dictionary
        /// is left as it is.
        /// </summary>
        internal PdfLineAnnotation(PdfCosDictionary dictionary)
            : base(dictionary) {

            annotationType = PdfAnnotationType.Line;
        }

        /// <summary>
        /// Gets or sets the interior color associated with the annotation.
        /// 
        /// If InteriorColor is set to PdfColorSpaceType.Gray, you must specify a value in the inclusive range [0.0, 1.0].
        /// 
        /// If InteriorColor is set to PdfColorSpaceType.Rgb, you must specify three values to be used as color components in the inclusive range [0.0, 1.0].
        /// 
        /// If InteriorColor is set to PdfColorSpaceType.Cmyk, you must specify four values to be used as color components in the inclusive range [0.0, 1.0].
        /// </summary>
        public PdfColor InteriorColor {
            get {
                PdfColor color = null;
                // The number of values in IC selects the color space: 1 gives gray, 3 gives RGB
                // and 4 gives CMYK; any other count, or a missing IC, makes the getter return
                // null.
                PdfCosArray interiorArray = AnnotationDictionary[PdfCos.PdfNames.IC] as PdfCosArray;
                if (interiorArray != null) {
                    double[] arrayValues = interiorArray.UnregisterDirectory();
                    switch (arrayValues.Length) {
                        case 1:
                            color = new PdfGrayColor(arrayValues[0]);
                            break;
                        case 3:
                            // RGB components are scaled from [0,1] to bytes with rounding: 0.5
                            // gives 0.5*255+0.5 = 128.0, cast to 128, and 1.0 gives 255.5, cast to
                            // 255.
                            color = new PdfRgbColor((byte)(arrayValues[0] * 255.0 + 0.5), (byte)(arrayValues[1] * 255.0 + 0.5), (byte)(arrayValues[2] * 255.0 + 0.5));
                            break;
                        case 4:
                            color = new PdfCmykColor(arrayValues[0], arrayValues[1], arrayValues[2], arrayValues[3]);
                            break;
                    }
                }

                return color;
            }
            set {
                // Because the getter builds a new PdfColor on every call, this reference check
                // only skips the update when both the stored color and the new value are null.
                if (!object.ReferenceEquals(InteriorColor, value)) {
                    if (value != null) {
                        // Only gray, RGB and CMYK are accepted, matching the 1, 3 and 4 component
                        // arrays the getter can turn back into a color.
                        if (value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                            throw new ArgumentOutOfRangeException("InteriorColor", "InteriorColor must be Gray, RGB or CMYK.");

                        double[] colorValues = value.ComponentValues;
                        AnnotationDictionary[PdfCos.PdfNames.IC] = new PdfCosArray(colorValues);
                    }
                    else {
                        // A null value clears IC, after which the getter returns null and
                        // UpdateAppearance adds no fill to the painting operator.
                        AnnotationDictionary[PdfCos.PdfNames.IC] = null;
                    }

                    UpdateAppearance();
                }
            }
        }

        /// <summary>
        /// Gets or sets the color to use when drawing the annotation.
        /// 
        /// If LineColor is set to PdfColorSpaceType.Gray, you must specify a value in the inclusive range [0.0, 1.0].
        /// 
        /// If LineColor is set to PdfColorSpaceType.Rgb, you must specify three values to be used as color components in the inclusive range [0.0, 1.0].
        /// 
        /// If LineColor is set to PdfColorSpaceType.Cmyk, you must specify four values to be used as color components in the inclusive range [0.0, 1.0].
        /// </summary>
        public PdfColor LineColor {
            get {
                PdfColor color = null;
                // C is decoded with the same component-count mapping as IC; with no C the getter
                // returns null and UpdateAppearance writes no stroke color.
                PdfCosArray colorArray = AnnotationDictionary[PdfCos.PdfNames.C] as PdfCosArray;
                if (colorArray != null) {
                    double[] arrayValues = colorArray.UnregisterDirectory();
                    switch (arrayValues.Length) {
                        case 1:
                            color = new PdfGrayColor(arrayValues[0]);
                            break;
                        case 3:
                            color = new PdfRgbColor((byte)(arrayValues[0] * 255.0 + 0.5), (byte)(arrayValues[1] * 255.0 + 0.5), (byte)(arrayValues[2] * 255.0 + 0.5));
                            break;
                        case 4:
                            color = new PdfCmykColor(arrayValues[0], arrayValues[1], arrayValues[2], arrayValues[3]);
                            break;
                    }
                }

                return color;
            }
            set {
                // Unlike InteriorColor there is no equality check here, so every assignment, even
                // of an equal color, rebuilds the appearance.
                if (value != null) {
                    if (value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                        throw new ArgumentOutOfRangeException("LineColor", "LineColor must be Gray, RGB or CMYK.");

                    double[] colorValues = value.ComponentValues;
                    AnnotationDictionary[PdfCos.PdfNames.C] = new PdfCosArray(colorValues);
                }
                else {
                    // Clearing C removes the stroke, since UpdateAppearance only writes a stroke
                    // color and selects S when LineColor is non-null and the width is positive.
                    AnnotationDictionary[PdfCos.PdfNames.C] = null;
                }

                UpdateAppearance();
            }
        }

        /// <summary>
        /// Gets or sets the width of the line, in points.
        /// </summary>
        public double LineWidth {
            get {
                // With no BS dictionary the width defaults to 1 point; otherwise /W is read
                // through ToggleOptions with 1.0 as the fallback value.
                double borderWidth = 1.0;
                PdfCosDictionary borderStyle = AnnotationDictionary[PdfCos.PdfNames.BS] as PdfCosDictionary;
                if (borderStyle != null) {
                    borderWidth = borderStyle.ToggleOptions("/W", 1.0);
                }

                return borderWidth;
            }
            set {
                // Negative widths are rejected; zero is allowed and makes UpdateAppearance skip
                // both the stroke color and the w operator.
                if (value < 0)
                    throw new ArgumentOutOfRangeException("BorderWidth");

                // Assigning the current width again does nothing, so Rect and the appearance are
                // not rebuilt needlessly.
                if (value != LineWidth) {
                    PdfCosDictionary borderStyle = AnnotationDictionary[PdfCos.PdfNames.BS] as PdfCosDictionary;
                    // A missing BS dictionary is created and stored in the annotation before W is
                    // written, so the getter will find the new width.
                    if (borderStyle == null) {
                        borderStyle = new PdfCosDictionary();
                        AnnotationDictionary[PdfCos.PdfNames.BS] = borderStyle;
                        borderStyle[PdfCos.PdfNames.S] = PdfCos.PdfNames.S;
                    }

                    borderStyle[PdfCos.PdfNames.W] = new PdfCosNumber(value);

                    // Update rect
                    PdfCosArray arrayRect = AnnotationDictionary[PdfCos.PdfNames.L] as PdfCosArray;
                    // Rect is recomputed from the L endpoints with a margin of five line widths on
                    // each side; arrows are at most five widths long and circles at most three
                    // widths in radius. For example L = [10 20 110 60] and width 2 give Rect [0 10
                    // 120 70].
                    if (arrayRect != null) {
                        if (arrayRect.Length == 4) {
                            double X0 = arrayRect.GetElementAsNumber(0);
                            double Y0 = arrayRect.GetElementAsNumber(1);
                            double X1 = arrayRect.GetElementAsNumber(2);
                            double Y1 = arrayRect.GetElementAsNumber(3);
                            // LineWidth is read back after W was written above, so this is already
                            // the new width.
                            double lineWidth = LineWidth;

                            AnnotationDictionary[PdfCos.PdfNames.Rect] = new PdfCosArray(new double[] { Math.Min(X0, X1) - 5.0 * lineWidth, Math.Min(Y0, Y1) - 5.0 * lineWidth, Math.Max(X0, X1) + 5.0 * lineWidth, Math.Max(Y0, Y1) + 5.0 * lineWidth });
                        }
                    }

                    this.UpdateAppearance();
                }
            }
        }

        /// <summary>
        /// Gets or sets the start symbol of the line.
        /// </summary>
        public PdfLineEndSymbol StartLineSymbol {
            get {
                PdfLineEndSymbol symbol = PdfLineEndSymbol.None;
                // LE holds two names, the start symbol at index 0 and the end symbol at index 1;
                // it is fetched through AllocateReference with null as the fallback, and a missing
                // LE or a name other than the four compared below reads as None.
                PdfCosArray symbols = AnnotationDictionary.AllocateReference("/LE", null);
                if (symbols != null) {
                    string symbolName = (symbols[0] as PdfCosName).Value;
                    if (symbolName == "/None") {
                        symbol = PdfLineEndSymbol.None;
                    }
                    else if (symbolName == "/Circle") {
                        symbol = PdfLineEndSymbol.Circle;
                    }
                    else if (symbolName == "/ClosedArrow") {
                        symbol = PdfLineEndSymbol.ClosedArrow;
                    }
                    else if (symbolName == "/OpenArrow") {
                        symbol = PdfLineEndSymbol.OpenArrow;
                    }
                }

                return symbol;
            }
            set {
                // Only a changed symbol rewrites LE and rebuilds the appearance.
                if (value != StartLineSymbol) {
                    PdfCosArray le = AnnotationDictionary[PdfCos.PdfNames.LE] as PdfCosArray;
                    // A missing LE is created as [/None /None], so the end symbol stays None while
                    // only the start is set.
                    if (le == null) {
                        le = new PdfCosArray();
                        le.Add(new PdfCosName("/None"));
                        le.Add(new PdfCosName("/None"));
                        AnnotationDictionary[PdfCos.PdfNames.LE] = le;
                    }

                    // The enum member name becomes the PDF name, so member names must match the
                    // names the getter compares against; OpenArrow, for example, is written as
                    // /OpenArrow.
                    le[0] = new PdfCosName("/" + value.ToString());
                    this.UpdateAppearance();
                }
            }
        }

        /// <summary>
        /// Gets or sets the end symbol of the line.
        /// </summary>
        public PdfLineEndSymbol EndLineSymbol {
            get {
                PdfLineEndSymbol symbol = PdfLineEndSymbol.None;
                PdfCosArray symbols = AnnotationDictionary.AllocateReference("/LE", null);
                if (symbols != null) {
                    // Index 1 of LE is the end symbol; the decoding is the same as for the start
                    // symbol.
                    string symbolName = (symbols[1] as PdfCosName).Value;
                    if (symbolName == "/None") {
                        symbol = PdfLineEndSymbol.None;
                    }
                    else if (symbolName == "/Circle") {
                        symbol = PdfLineEndSymbol.Circle;
                    }
                    else if (symbolName == "/ClosedArrow") {
                        symbol = PdfLineEndSymbol.ClosedArrow;
                    }
                    else if (symbolName == "/OpenArrow") {
                        symbol = PdfLineEndSymbol.OpenArrow;
                    }
                }

                return symbol;
            }
            set {
                if (value != EndLineSymbol) {
                    PdfCosArray le = AnnotationDictionary[PdfCos.PdfNames.LE] as PdfCosArray;
                    if (le == null) {
                        le = new PdfCosArray();
                        le.Add(new PdfCosName("/None"));
                        le.Add(new PdfCosName("/None"));
                        AnnotationDictionary[PdfCos.PdfNames.LE] = le;
                    }

                    // Only index 1 is replaced, so the stored start symbol is kept.
                    le[1] = new PdfCosName("/" + value.ToString());
                    this.UpdateAppearance();
                }
            }
        }

        /// <summary>
        /// Gets or sets the visual rectangle associated with the annotation.
        /// This property is deprecated.
        /// To manage visual rectangle of a PdfLineAnnotation,
        /// re-set the StartPoint and/or EndPoint properties instead.
        /// </summary>
        public override PdfVisualRectangle VisualRectangle {
            get {
                return base.VisualRectangle;
            }
            set {
                // Rect for a line is always derived from the endpoints and the width, so a direct
                // rectangle assignment is rejected every time, while the getter still returns the
                // base value.
                throw new InvalidOperationException("VisualRectangle property cannot be set for line annotations, use the StartPoint / EndPoint properties instead.");
            }
        }

        /// <summary>
        /// Gets or sets the start point of the line.
        /// </summary>
        /// <exception cref="ArgumentException">Thrown when the annotation is not added to a page.</exception>
        /// <exception cref="ArgumentNullException">Thrown when StartPoint is set to null.</exception>
        public PdfPoint StartPoint {
            get {
                PdfPoint point = null;
                // The start point is the first two numbers of L, stored in the coordinates the
                // setter produces with ToStandardPoint; when the annotation is on a page it is
                // converted with ViewTable.ToVisualPoint, and a missing L or one without exactly
                // four values gives null.
                PdfCosArray arrayRect = AnnotationDictionary[PdfCos.PdfNames.L] as PdfCosArray;
                if (arrayRect != null) {
                    if (arrayRect.Length == 4) {
                        point = new PdfPoint();
                        point.X = arrayRect.GetElementAsNumber(0);
                        point.Y = arrayRect.GetElementAsNumber(1);
                        if (Page != null) {
                            point = ViewTable.ToVisualPoint(point, Page);
                        }
                    }
                }
                                
                return point;
            }
            set {
                // The page is checked first because both coordinate conversions in this setter
                // take it as an argument.
                if (this.Page == null)
                    throw new ArgumentException("The annotation must be added to a page before setting the StartPoint property.");

                if (value == null)
                    throw new ArgumentNullException("StartPoint");

                PdfCosArray arrayRect = AnnotationDictionary[PdfCos.PdfNames.L] as PdfCosArray;
                // When L is missing or does not hold four values, a new [0 0 1 1] array is built
                // so the end point read below has a value.
                if (arrayRect == null || arrayRect.Length != 4) {
                    arrayRect = new PdfCosArray();
                    arrayRect.Add(new PdfCosNumber(0));
                    arrayRect.Add(new PdfCosNumber(0));
                    arrayRect.Add(new PdfCosNumber(1));
                    arrayRect.Add(new PdfCosNumber(1));
                }

                // The caller's visual point is converted to stored coordinates before it is
                // written into L.
                value = ViewTable.ToStandardPoint(value, Page);

                arrayRect[0] = new PdfCosNumber(value.X);
                arrayRect[1] = new PdfCosNumber(value.Y);

                // Update rect
                double X1 = arrayRect.GetElementAsNumber(2);
                double Y1 = arrayRect.GetElementAsNumber(3);
                double lineWidth = LineWidth;

                // Rect is the box around the new start and the current end, padded by five line
                // widths: start (100,100), end (40,160) and width 1 give [35 95 105 165].
                AnnotationDictionary[PdfCos.PdfNames.Rect] = new PdfCosArray(new double[] { Math.Min(value.X, X1) - 5.0 * lineWidth, Math.Min(value.Y, Y1) - 5.0 * lineWidth, Math.Max(value.X, X1) + 5.0 * lineWidth, Math.Max(value.Y, Y1) + 5.0 * lineWidth });

                this.UpdateAppearance();
            }
        }

        /// <summary>
        /// Gets or sets the end point of the line.
        /// </summary>
        /// <exception cref="ArgumentException">Thrown when the annotation is not added to a page.</exception>
        /// <exception cref="ArgumentNullException">Thrown when EndPoint is set to null.</exception>
        public PdfPoint EndPoint {
            get {
                PdfPoint point = null;
                // The end point is read from indices 2 and 3 of L, with the same null result and
                // page conversion as StartPoint.
                PdfCosArray arrayRect = AnnotationDictionary[PdfCos.PdfNames.L] as PdfCosArray;
                if (arrayRect != null) {
                    if (arrayRect.Length == 4) {
                        point = new PdfPoint();
                        point.X = arrayRect.GetElementAsNumber(2);
                        point.Y = arrayRect.GetElementAsNumber(3);
                        if (Page != null) {
                            point = ViewTable.ToVisualPoint(point, Page);
                        }
                    }
                }

                return point;
            }
            set {
                if (this.Page == null)
                    throw new ArgumentException("The annotation must be added to a page before setting the EndPoint property.");

                if (value == null)
                    throw new ArgumentNullException("EndPoint");

                PdfCosArray arrayRect = AnnotationDictionary[PdfCos.PdfNames.L] as PdfCosArray;
                if (arrayRect == null || arrayRect.Length != 4) {
                    arrayRect = new PdfCosArray();
                    arrayRect.Add(new PdfCosNumber(0));
                    arrayRect.Add(new PdfCosNumber(0));
                    arrayRect.Add(new PdfCosNumber(1));
                    arrayRect.Add(new PdfCosNumber(1));
                }

                // As in StartPoint, the visual point is converted to stored coordinates before it
                // is written to indices 2 and 3.
                value = ViewTable.ToStandardPoint(value, Page);

                arrayRect[2] = new PdfCosNumber(value.X);
                arrayRect[3] = new PdfCosNumber(value.Y);

                // Update rect
                double X0 = arrayRect.GetElementAsNumber(0);
                double Y0 = arrayRect.GetElementAsNumber(1);
                double lineWidth = LineWidth;

                // Same five-width padding as StartPoint, built from the new end and the stored
                // start.
                AnnotationDictionary[PdfCos.PdfNames.Rect] = new PdfCosArray(new double[] { Math.Min(value.X, X0) - 5.0 * lineWidth, Math.Min(value.Y, Y0) - 5.0 * lineWidth, Math.Max(value.X, X0) + 5.0 * lineWidth, Math.Max(value.Y, Y0) + 5.0 * lineWidth });

                this.UpdateAppearance();
            }
        }

        /// <summary>
        /// Rebuilds the normal appearance from the current dictionary entries each time a property
        /// changes; content is written in order: opacity state, rotation scale, colors, width,
        /// symbol subpaths and finally the line with its painting operator.
        /// </summary>
        internal override void UpdateAppearance() {
            // Creates appearance stream
            PdfCosStream stream = new PdfCosStream();

            stream[PdfCos.PdfNames.Type] = PdfCos.PdfNames.XObject;
            stream[PdfCos.PdfNames.Subtype] = PdfCos.PdfNames.Form;
            stream[PdfCos.PdfNames.FormType] = new PdfCosNumber(1);

            // The resources hold a ProcSet of /PDF, plus an ExtGState only when the opacity is
            // below 1.
            PdfCosArray procset = new PdfCosArray();
            procset.Add(PdfCos.PdfNames.PDF);
            PdfCosDictionary resources = new PdfCosDictionary();
            resources[PdfCos.PdfNames.ProcSet] = procset;

            string opacityPart = "";
            // Set opacity
            if (Opacity < 1.0 && Opacity >= 0) {
                // A graphics state named /Opacity sets both CA and ca, the stroking and
                // non-stroking alpha, so the line and any fill share one transparency; full
                // opacity adds neither the resource nor the gs operator.
                PdfCosDictionaryContainer extGState = new PdfCosDictionaryContainer();
                extGState[PdfCos.PdfNames.Type] = PdfCos.PdfNames.ExtGState;
                extGState[PdfCos.PdfNames.CA] = new PdfCosNumber(Opacity);
                extGState[PdfCos.PdfNames.ca] = new PdfCosNumber(Opacity);

                PdfCosDictionary extGStateDict = new PdfCosDictionary();
                extGStateDict["/Opacity"] = extGState;

                resources[PdfCos.PdfNames.ExtGState] = extGStateDict;
                // The gs operator is written before any drawing so it applies to everything that
                // follows in the stream.
                opacityPart = "/Opacity gs\r\n";
            }

            stream[PdfCos.PdfNames.Resources] = resources;

            stream.InternalStream = new PdfCos.PdfBlockStream();
            BookmarkHelper.WriteText(stream.InternalStream, opacityPart);

            // The form size comes from the rectangle returned by DisableComponent, and its
            // lower-left corner is later subtracted from the line points.
            PdfStandardRectangle cropBox = DisableComponent;
            double width = cropBox.Width;
            double height = cropBox.Height;

            // Rotation
            int rotation = Rotation;
            // For quarter turns width and height are swapped and a scale a 0 0 d with zero offset
            // is written before any drawing; for a 612 by 792 box, width becomes 792, height 612,
            // normalization 792/612 and denormalization 612/792.
            if (rotation == 90 || rotation == -90 || rotation == 270 || rotation == -270) {
                width = cropBox.Height;
                height = cropBox.Width;
                double denormalization = (cropBox.Width / width);
                double normalization = (cropBox.Height / height);

                BookmarkHelper.WriteNumbers(stream.InternalStream, new double[] { normalization, 0, 0, denormalization });
                BookmarkHelper.WriteText(stream.InternalStream, "0 0 cm\n");
            }

            // BBox covers the possibly swapped size, and Matrix is taken from
            // DialogStream.GetPageRotationMatrix for the same bbox and rotation.
            double[] bbox = new double[] { 0, 0, width, height };
            stream[PdfCos.PdfNames.BBox] = new PdfCosArray(bbox);
            double[] matrix = DialogStream.GetPageRotationMatrix(bbox, rotation);
            stream[PdfCos.PdfNames.Matrix] = new PdfCosArray(matrix);

            // Create appearance
            double lineWidth = LineWidth;
            // The painting operator is picked by index: 0 is empty, 1 fills (f), 2 strokes (S), 3
            // fills and strokes (B); a visible stroke sets 2 and an interior color adds 1, so both
            // give B, only a fill gives f and neither leaves the path unpainted.
            string[] opStrings = new string[] { "", "f", "S", "B" };
            int opIndex = 0;
            // A stroke color is only written for a positive width, so with width zero the path is
            // filled or left unpainted even if C is set.
            if (LineColor != null && lineWidth > 0) {
                // WriteComponents fills the shared doubleBuffer from index 0 and returns how many
                // components it wrote, and only that many values are emitted.
                int n = LineColor.WriteComponents(doubleBuffer, 0);
                BookmarkHelper.WriteDeviceColor(stream.InternalStream, doubleBuffer, 0, n, true);
                opIndex = 2;
            }

            if (InteriorColor != null) {
                int n = InteriorColor.WriteComponents(doubleBuffer, 0);
                BookmarkHelper.WriteDeviceColor(stream.InternalStream, doubleBuffer, 0, n, false);
                opIndex++;
            }

            if (lineWidth > 0) {
                BookmarkHelper.WriteNumbers(stream.InternalStream, new double[] { lineWidth });
                BookmarkHelper.WriteText(stream.InternalStream, "w\n");
            }

            PdfCosArray arrayRect = AnnotationDictionary[PdfCos.PdfNames.L] as PdfCosArray;
            if (arrayRect != null) {
                if (arrayRect.Length == 4) {
                    // The L points are shifted by the lower-left corner of the size rectangle so
                    // they are expressed relative to the form's origin at (0,0).
                    PdfPoint point0 = new PdfPoint(arrayRect.GetElementAsNumber(0) - cropBox.LLX, arrayRect.GetElementAsNumber(1) - cropBox.LLY);
                    PdfPoint point1 = new PdfPoint(arrayRect.GetElementAsNumber(2) - cropBox.LLX, arrayRect.GetElementAsNumber(3) - cropBox.LLY);

                    // Create start symbol
                    PdfPoint startPoint = this.CreateStartSymbol(stream.InternalStream, point0, point1);

                    // Create end symbol
                    PdfPoint endPoint = this.CreateEndSymbol(stream.InternalStream, point0, point1);

                    // Create path
                    BookmarkHelper.WriteNumbers(stream.InternalStream, new double[] { startPoint.X, startPoint.Y });
                    BookmarkHelper.WriteText(stream.InternalStream, "m\n");
                    BookmarkHelper.WriteNumbers(stream.InternalStream, new double[] { endPoint.X, endPoint.Y });
                    // The one operator after l paints every subpath built so far, including the
                    // symbol subpaths written by CreateStartSymbol and CreateEndSymbol, so symbols
                    // share the line's stroke and fill and a closed arrow is filled when an
                    // interior color is set.
                    BookmarkHelper.WriteText(stream.InternalStream, "l " + opStrings[opIndex] + "\n");
                }
            }

            // Apply filter
            stream.InternalStream = Filter.DisconnectDomain(stream.InternalStream);
            // The content is passed through Filter.DisconnectDomain and the stream's Filter entry
            // declares FlateDecode for the result.
            stream[PdfCos.PdfNames.Filter] = PdfCos.PdfNames.FlateDecode;

            // Create ap
            PdfCosDictionary ap = new PdfCosDictionary();
            // The stream becomes the N appearance in a new AP dictionary, which replaces any AP
            // the annotation had, including other appearance states.
            ap[PdfCos.PdfNames.N] = stream;
            AnnotationDictionary[PdfCos.PdfNames.AP] = ap;

            // Clear cached reference
            this.appearance = new PdfAnnotationAppearance(stream);
        }

        /// <summary>
        /// Draws the start symbol at point, pointing toward otherPoint, and returns where the line
        /// should begin: point itself for None and open arrows, or a point moved inward past a
        /// circle or a closed arrow.
        /// </summary>
        private PdfPoint CreateStartSymbol(Stream stream, PdfPoint point, PdfPoint otherPoint) {
            PdfLineEndSymbol symbol = StartLineSymbol;
            PdfPoint position = null;

            switch (symbol) {
                case PdfLineEndSymbol.None:
                    position = point;
                    break;
                case PdfLineEndSymbol.Circle:
                    position = this.DrawCircleSymbol(stream, point, otherPoint);
                    break;
                case PdfLineEndSymbol.ClosedArrow:
                    position = this.DrawArrowSymbol(stream, point, otherPoint, false);
                    break;
                case PdfLineEndSymbol.OpenArrow:
                    position = this.DrawArrowSymbol(stream, point, otherPoint, true);
                    break;
            }

            return position;
        }

        /// <summary>
        /// Mirrors CreateStartSymbol with the roles swapped: the symbol is drawn at otherPoint, the
        /// end of the line, and is oriented back toward point.
        /// </summary>
        private PdfPoint CreateEndSymbol(Stream stream, PdfPoint point, PdfPoint otherPoint) {
            PdfLineEndSymbol symbol = this.EndLineSymbol;
            PdfPoint position = null;

            switch (symbol) {
                case PdfLineEndSymbol.None:
                    position = otherPoint;
                    break;
                case PdfLineEndSymbol.Circle:
                    position = this.DrawCircleSymbol(stream, otherPoint, point);
                    break;
                case PdfLineEndSymbol.ClosedArrow:
                    position = this.DrawArrowSymbol(stream, otherPoint, point, false);
                    break;
                case PdfLineEndSymbol.OpenArrow:
                    position = this.DrawArrowSymbol(stream, otherPoint, point, true);
                    break;
            }

            return position;
        }

        /// <summary>
        /// Writes an arrow whose tip is point as one subpath and returns the point the line segment
        /// should reach.
        /// </summary>
        private PdfPoint DrawArrowSymbol(Stream stream, PdfPoint point, PdfPoint otherPoint, bool openArrow) {
            double lineWidth = this.LineWidth;
            // The arrow length v is a third of the line length, capped at five widths; theta uses
            // the negated y difference, so (X,Y) lies v along the line toward otherPoint and the
            // wing points sit v/2 on either side of it. For point (0,0), otherPoint (100,0) and
            // width 1: v = 5, theta = 0, base (5,0), wings (5,-2.5) and (5,2.5).
            double v = Math.Min(Math.Sqrt((point.X - otherPoint.X) * (point.X - otherPoint.X) + (point.Y - otherPoint.Y) * (point.Y - otherPoint.Y)) / 3, lineWidth * 5.0);
            double theta = Math.Atan2(point.Y - otherPoint.Y, otherPoint.X - point.X);
            double X = point.X + v * Math.Cos(theta);
            double Y = point.Y - v * Math.Sin(theta);
            double x0 = X - (v / 2) * Math.Sin(theta);
            double y0 = Y - (v / 2) * Math.Cos(theta);
            double x1 = X + (v / 2) * Math.Sin(theta);
            double y1 = Y + (v / 2) * Math.Cos(theta);

            // The points are written wing, tip, wing, giving a V whose tip is the endpoint.
            BookmarkHelper.WriteNumbers(stream, new double[] { x0, y0 });
            BookmarkHelper.WriteText(stream, "m ");
            BookmarkHelper.WriteNumbers(stream, new double[] { point.X, point.Y });
            BookmarkHelper.WriteText(stream, "l ");
            BookmarkHelper.WriteNumbers(stream, new double[] { x1, y1 });
            BookmarkHelper.WriteText(stream, "l ");
            // A closed arrow adds h to close the triangle and returns its base centre so the line
            // stops at the base instead of running through the triangle; an open arrow returns the
            // tip so the line reaches it.
            if (!openArrow)
                BookmarkHelper.WriteText(stream, "h ");

            if (!openArrow)
                return new PdfPoint(X, Y);
            else
                return point;
        }

        /// <summary>
        /// Draws a circle centred on point with radius v, a third of the line length capped at
        /// three widths, and returns the point v along the line toward otherPoint, where the circle
        /// meets the line; with width 1 and a 100-unit line, v = 3 and the line starts 3 units
        /// inward.
        /// </summary>
        private PdfPoint DrawCircleSymbol(Stream stream, PdfPoint point, PdfPoint otherPoint) {
            double lineWidth = this.LineWidth;
            double v = Math.Min(Math.Sqrt((point.X - otherPoint.X) * (point.X - otherPoint.X) + (point.Y - otherPoint.Y) * (point.Y - otherPoint.Y)) / 3, lineWidth * 3.0);
            double theta = Math.Atan2(point.Y - otherPoint.Y, otherPoint.X - point.X);
            double X = point.X + v * Math.Cos(theta);
            double Y = point.Y - v * Math.Sin(theta);
            // Each of the four cubic curves below covers one quarter of the circle, with its
            // control points offset from the quarter's ends by v times k along the tangent.
            double k = 0.552299976348877;

            // center: point
            BookmarkHelper.WriteNumbers(stream, new double[] { point.X + v, point.Y });
            BookmarkHelper.WriteText(stream, "m\n");
            // The quarters run counter-clockwise from the rightmost point: right to top, top to
            // left, left to bottom and bottom back to right.
            BookmarkHelper.WriteNumbers(stream, new double[] { point.X + v, point.Y + v * k, point.X + v * k, point.Y + v, point.X, point.Y + v });
            BookmarkHelper.WriteText(stream, "c\n");
            BookmarkHelper.WriteNumbers(stream, new double[] { point.X - v * k, point.Y + v, point.X - v, point.Y + v * k, point.X - v, point.Y });
            BookmarkHelper.WriteText(stream, "c\n");
            BookmarkHelper.WriteNumbers(stream, new double[] { point.X - v, point.Y - v * k, point.X - v * k, point.Y - v, point.X, point.Y - v });
            BookmarkHelper.WriteText(stream, "c\n");
            BookmarkHelper.WriteNumbers(stream, new double[] { point.X + v * k, point.Y - v, point.X + v, point.Y - v * k, point.X + v, point.Y });
            BookmarkHelper.WriteText(stream, "c\n");

            return new PdfPoint(X, Y);
        }

    }
}
