/*
 * Builds and regenerates the appearance of a rubber-stamp markup annotation. The stamp name,
 * colour, opacity and rectangle are read from and written to the annotation dictionary. Changing
 * the name, opacity or rectangle calls UpdateAppearance, but only while the name is one of the
 * predefined names in PdfRubberStampAnnotationName; changing the colour always calls it.
 * UpdateAppearance draws the upper-cased name into an inner form, wraps that form in an outer form
 * stream with a border, and stores the result under /AP /N and in the appearance field.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Annotations
{
    /// <summary>
    /// A Stamp-subtype markup annotation whose generated appearance depends on StampName, Color,
    /// Opacity, DisableComponent and Rotation together.
    /// </summary>
    public class PdfRubberStampAnnotation : PdfMarkupAnnotation
    {
        /// <summary>
        /// A new stamp starts as Draft with a 1×1 rectangle at the origin and colour components {1,
        /// 0, 0}, which the Color getter reads back as RGB (255, 0, 0). No appearance is generated
        /// here; one is built on the first later change that calls UpdateAppearance.
        /// </summary>
        public PdfRubberStampAnnotation()
        {
            this.AnnotationDictionary[PdfNames.Subtype] = PdfNames.Stamp;
            this.AnnotationDictionary[PdfNames.Name] = PdfNames.Draft;
            this.AnnotationDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
            this.AnnotationDictionary[PdfNames.C] = new PdfCosArray(new double[] { 1, 0, 0 });

            annotationType = PdfAnnotationType.RubberStamp;
        }

        /// <summary>
        /// Wraps an existing dictionary and keeps its entries as they are, including any stored
        /// appearance; only the annotation type is set.
        /// </summary>
        internal PdfRubberStampAnnotation(PdfCosDictionary addressPosition)
            : base(addressPosition)
        {
            annotationType = PdfAnnotationType.RubberStamp;
        }

        public string StampName
        {
            get
            {
                // The setter stores names as "/" plus the text, so Substring(1) drops that first
                // character before unescaping; for a stored /Draft this returns "Draft".
                return EditorInfo.UnescapeName(this.AnnotationDictionary.DeployRegistry("/Name", "/").Substring(1));
            }

            set
            {
                if (value == null || value == "")
                {
                    throw new ArgumentNullException("StampName cannot be null or empty.");
                }

                // Assigning the current name again changes nothing and does not regenerate the
                // appearance.
                if (value != this.StampName)
                {
                    // Only predefined names get a generated appearance; custom names are stored
                    // after passing through EscapeName and leave the appearance untouched.
                    if (PdfRubberStampAnnotationName.IsPredefined(value))
                    {
                        // Predefined names are plain identifiers, so they are stored without
                        // escaping.
                        this.AnnotationDictionary[PdfNames.Name] = PdfNames.GetMatchingName("/" + value);
                        UpdateAppearance();
                    }
                    else
                    {
                        this.AnnotationDictionary[PdfNames.Name] = PdfNames.GetMatchingName("/" + EditorInfo.EscapeName(value));
                    }
                }
            }
        }

        public override double Opacity
        {
            get
            {
                return base.Opacity;
            }

            set
            {
                // An unchanged value is ignored. A changed value regenerates the appearance only
                // for predefined stamps, so a custom stamp keeps whatever appearance it has.
                if (this.Opacity != value)
                {
                    base.Opacity = value;

                    if (PdfRubberStampAnnotationName.IsPredefined(this.StampName))
                    {
                        UpdateAppearance();
                    }
                }
            }
        }

        public PdfColor Color
        {
            get
            {
                PdfColor color = null;
                PdfCosArray cosArray = this.AnnotationDictionary[PdfNames.C] as PdfCosArray;
                if (cosArray != null)
                {
                    double[] components = cosArray.UnregisterDirectory();
                    // The number of stored components selects the colour kind: 1 gives gray, 3
                    // gives RGB and 4 gives CMYK. Any other length, or a missing /C entry, gives
                    // null.
                    switch (components.Length)
                    {
                        case 1:
                            color = new PdfGrayColor(components[0]);
                            break;
                        case 3:
                            // Each RGB component in 0–1 is scaled to a byte with rounding to
                            // nearest; for example 0.5 becomes 255 × 0.5 + 0.5 = 128.
                            color = new PdfRgbColor((byte)(255 * components[0] + 0.5), (byte)(255 * components[1] + 0.5), (byte)(255 * components[2] + 0.5));
                            break;
                        case 4:
                            color = new PdfCmykColor(components[0], components[1], components[2], components[3]);
                            break;
                    }
                }
                return color;
            }

            set
            {
                if (value != null)
                {
                    // Only Gray, RGB and CMYK can be stored, matching the three lengths the getter
                    // can turn back into a colour.
                    if (value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                    {
                        throw new ArgumentOutOfRangeException("Color", "Color must be Gray, RGB or CMYK.");
                    }

                    double[] colorComponents = value.ComponentValues;
                    this.AnnotationDictionary[PdfNames.C] = new PdfCosArray(colorComponents);
                }
                else
                {
                    // Null removes /C. UpdateAppearance then skips the border and text block, so
                    // the stream holds at most the opacity prefix.
                    this.AnnotationDictionary[PdfNames.C] = null;
                }

                // Unlike the other setters, this runs on every assignment, whether the stamp is
                // predefined or custom and whether or not the value changed.
                UpdateAppearance();
            }
        }

        internal override PdfStandardRectangle DisableComponent
        {
            get
            {
                return base.DisableComponent;
            }

            set
            {
                // The base rectangle is set first so that UpdateAppearance sizes the bounding box
                // from the new value.
                base.DisableComponent = value;

                if (PdfRubberStampAnnotationName.IsPredefined(this.StampName))
                {
                    UpdateAppearance();
                }
            }
        }

        internal override void UpdateAppearance()
        {
            // Marks the appearance as generated by this method rather than loaded from the file.
            this.isStandardAppearance = true;

            string stampText = this.StampName ?? " ";
            // The text is drawn upper-cased in 10-point Helvetica Bold, so a stamp named Draft
            // shows DRAFT.
            string upperCaseStampText = stampText.ToUpper();

            PdfStandardFont font = new PdfStandardFont(PdfStandardFontFace.HelveticaBold, 10);

            // The inner form is exactly as wide as the text and as tall as the font size, so it is
            // later scaled to fit the stamp box rather than laid out to fit it.
            PdfFormXObject form = new PdfFormXObject(font.GetTextWidth(upperCaseStampText), font.Size);

            PdfStringAppearanceOptions tappearanceOpt = new PdfStringAppearanceOptions();
            tappearanceOpt.Font = font;
            tappearanceOpt.Brush = new PdfBrush(this.Color);


            PdfStringLayoutOptions lopt = new PdfStringLayoutOptions();
            // Anchoring at the form's centre with centre and middle alignment centres the text
            // inside the text-sized form.
            lopt.X = form.Width / 2;
            lopt.Y = form.Height / 2;
            lopt.HorizontalAlign = PdfStringHorizontalAlign.Center;
            lopt.VerticalAlign = PdfStringVerticalAlign.Middle;

            form.Graphics.DrawString(upperCaseStampText, tappearanceOpt, lopt);

            // The inner form's content must be finished here, before its stream is placed in the
            // outer form's resources.
            form.Graphics.CompressAndClose();

            PdfCosStream cosStrem = new PdfCosStream();
            cosStrem[PdfNames.Type] = PdfNames.XObject;
            cosStrem[PdfNames.Subtype] = PdfNames.Form;
            cosStrem[PdfNames.FormType] = new PdfCosNumber(1);

            PdfCosDictionary aresDictionaryCache = new PdfCosDictionary();
            // The inner form is registered as /StampText, the name that DrawXObject uses below.
            aresDictionaryCache["/StampText"] = form.ContentStreamContainer;

            PdfCosArray procArray = new PdfCosArray();
            procArray.Add(PdfNames.PDF);

            PdfCosDictionary resources = new PdfCosDictionary();
            resources[PdfNames.ProcSet] = procArray;
            resources[PdfNames.XObject] = aresDictionaryCache;

            string prefix = "";
            // An ExtGState is added only for opacity in [0, 1). At 1, or outside that range, the
            // stream is drawn without one.
            if (this.Opacity < 1 && this.Opacity >= 0)
            {
                PdfCosDictionaryContainer opacityCache = new PdfCosDictionaryContainer();
                opacityCache[PdfNames.Type] = PdfNames.ExtGState;
                opacityCache[PdfNames.CA] = new PdfCosNumber(this.Opacity);
                opacityCache[PdfNames.ca] = new PdfCosNumber(this.Opacity);

                PdfCosDictionary extGStateCosDictionary = new PdfCosDictionary();
                extGStateCosDictionary["/Opacity"] = opacityCache;

                resources[PdfNames.ExtGState] = extGStateCosDictionary;
                // This prefix is written first in the stream, so the transparency applies to the
                // border and the text drawn after it.
                prefix = "/Opacity gs\r\n";
            }

            cosStrem[PdfNames.Resources] = resources;

            cosStrem.InternalStream = new PdfBlockStream();
            BookmarkHelper.WriteText(cosStrem.InternalStream, prefix);

            double[] componentsCache = this.DisableComponent.BatchBuildIcon();
            // The bounding box takes the absolute width and height of the rectangle, with its
            // origin at 0,0. For components {100, 200, 250, 240} this gives {0, 0, 150, 40}.
            double[] bbox = new double[] { 0, 0, Math.Abs(componentsCache[2] - componentsCache[0]), Math.Abs(componentsCache[3] - componentsCache[1]) };

            // A quarter-turn rotation swaps width and height, so the example becomes {0, 0, 40,
            // 150}. Other rotation values leave the box unchanged.
            if (this.Rotation == 90 || this.Rotation == -90 || this.Rotation == 270 || this.Rotation == -270)
            {
                double wah = bbox[2];
                bbox[2] = bbox[3];
                bbox[3] = wah;
            }

            cosStrem[PdfNames.BBox] = new PdfCosArray(bbox);

            // The form matrix is derived from the possibly swapped box and the rotation, and it is
            // stored alongside the box.
            double[] componentEncoder = DialogStream.GetPageRotationMatrix(bbox, this.Rotation);

            cosStrem[PdfNames.Matrix] = new PdfCosArray(componentEncoder);

            // The border, the text placement and the compression run only when a colour exists.
            if (this.Color != null)
            {
                // WriteComponents fills the shared doubleBuffer and returns the number of
                // components written. That count bounds the values used by both the stroke and
                // fill colour calls.
                int indexCache = this.Color.WriteComponents(doubleBuffer, 0);
                DialogStream.SetStrokeColorSpace(cosStrem.InternalStream, this.Color.ColorSpace.Name);
                DialogStream.SetStrokeColor(cosStrem.InternalStream, this.Color.ColorSpace, doubleBuffer, 0, indexCache);
                DialogStream.SetFillColorSpace(cosStrem.InternalStream, this.Color.ColorSpace.Name);
                DialogStream.SetFillColor(cosStrem.InternalStream, this.Color.ColorSpace, doubleBuffer, 0, indexCache);
                DialogStream.SetLineWidth(cosStrem.InternalStream, 1);
                // The arguments sit 1 unit inside each edge of the box. For a 150×40 box they are
                // 1, 1, 148, 38, followed by the constants 5, 5, 0.
                DialogStream.EditXmlFile(cosStrem.InternalStream, 1, 1, bbox[2] - 2, bbox[3] - 2, 5, 5, 0);
                DialogStream.Stroke(cosStrem.InternalStream);
                // The matrix [1 0 0 -1 0 10] maps y to 10 − y, flipping the vertical axis for the
                // text drawn next.
                DialogStream.ConcatMatrix(cosStrem.InternalStream, 1, 0, 0, -1, 0, 10);
                // The horizontal factor leaves 8 units of the box width out, starting at x offset
                // 4. For a 150-wide box it is 142 / form.Width, and the vertical factor for a
                // 40-high box is 40 / 10 = 4.
                DialogStream.DrawXObject(cosStrem.InternalStream, "/StampText", 4.0, 0.0, form.Width, form.Height, 0.0, (bbox[2] - 8) / form.Width, bbox[3] / form.Height, 1, 1, false);

                // The stream is replaced by the filter's output and marked FlateDecode. A stamp
                // without a colour keeps an unfiltered stream with no /Filter entry.
                cosStrem.InternalStream = Filter.DisconnectDomain(cosStrem.InternalStream);
                cosStrem[PdfNames.Filter] = PdfNames.FlateDecode;
            }

            PdfCosDictionary ap = new PdfCosDictionary();
            ap[PdfNames.N] = cosStrem;

            // The new /AP dictionary holds only the normal appearance, replacing any rollover or
            // down entries it had before.
            this.AnnotationDictionary[PdfNames.AP] = ap;
            this.appearance = new PdfAnnotationAppearance(cosStrem);
        }
    }
}
