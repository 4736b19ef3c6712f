/*
 * Models a PDF FreeText annotation whose properties read and write entries of the annotation
 * dictionary: the interior color under /C, the border color and width in the /BS dictionary, and
 * the text font and color in the /DA string, with the font also registered under /DR. The font is
 * held in a field, but the text color has no field and is parsed back from /DA on every read, so
 * changing either one rewrites /DA from the other. Most setters end by calling UpdateAppearance,
 * which rebuilds the normal appearance from scratch. It sizes the box from the rectangle and
 * rotation, applies opacity, strokes the border, clips inside it and fills the interior, then
 * wraps Contents and writes it line by line. LoadFromDictionary takes the opposite path: when an
 * existing dictionary is loaded, it restores the font field from /DA and /DR.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NETStandard;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Annotations
{
    /// <summary>
    /// Represents the PDF FreeText annotation.
    /// </summary>
    public partial class PdfFreeTextAnnotation : PdfMarkupAnnotation
    {
        /// <summary>
        /// Optional override used only when drawing the appearance; when null, UpdateAppearance
        /// falls back to the Font field. Its setter does not regenerate the appearance, so a new
        /// value takes effect at the next change that calls UpdateAppearance.
        /// </summary>
        protected PdfFont appearanceFont;

        /// <summary>
        /// Font named in /DA and registered under /DR. New annotations assign it through the Font
        /// property; LoadFromDictionary assigns it directly, which bypasses the setter, so loading
        /// writes nothing back to the dictionary.
        /// </summary>
        private PdfFont font;

        /// <summary>
        /// Initializes a new FreeText annotation.
        /// </summary>
        public PdfFreeTextAnnotation()
        {
            base.AnnotationDictionary[PdfNames.Subtype] = PdfNames.FreeText;
            // /DA must be written before any property setter runs. BorderColor, BorderWidth and
            // Font each call UpdateAppearance, and the Font setter reads TextColor back from /DA.
            // Tracing "/Courier 12 Tf 0 0 0 rg", the last token "rg" yields black, so the rebuilt
            // /DA keeps black text.
            base.AnnotationDictionary[PdfNames.DA] = new PdfCosString("/Courier 12 Tf 0 0 0 rg");
            this.BorderColor = new PdfRgbColor(0, 0, 0);
            this.BorderWidth = 1;
            // Assigning Font rewrites /DA from this font and the parsed color, registers the font
            // under /DR and draws the first appearance.
            this.Font = new PdfStandardFont(PdfStandardFontFace.Courier, 12);
            base.annotationType = PdfAnnotationType.FreeText;
        }

        internal PdfFreeTextAnnotation(PdfCosDictionary addressPosition)
            :
            base(addressPosition)
        {
            base.annotationType = PdfAnnotationType.FreeText;

            // This constructor reads the existing dictionary as it is: LoadFromDictionary only
            // restores the font field, and no UpdateAppearance call is made here.
            LoadFromDictionary();
        }

        /// <summary>
        /// Gets or sets annotation text or formatted text content.
        /// <value>Default is null.</value>
        /// </summary>
        public override string Contents
        {
            get { return base.Contents; }
            set
            {
                // The appearance is regenerated only when the text actually changes. A null value
                // clears the /Contents entry, and the appearance is then drawn with empty text.
                if (value != Contents)
                {
                    if (value != null)
                    {
                        base.AnnotationDictionary[PdfNames.Contents] = new PdfCosString(value);
                    }
                    else
                    {
                        base.AnnotationDictionary[PdfNames.Contents] = null;
                    }

                    UpdateAppearance();
                }
            }
        }

        /// <summary>
        /// Gets or sets the font used to draw the appearance text.
        /// </summary>
        public PdfFont AppearanceFont
        {
            get { return this.appearanceFont; }
            set
            {
                this.appearanceFont = value;
            }
        }

        /// <summary>
        /// Gets or sets the interior color with which to fill the annotation's rectangle border (maybe null).
        /// </summary>
        public PdfColor InteriorColor
        {
            get
            {
                PdfColor interiorColor = null;

                // The interior color is stored as an array under /C. The number of values returned
                // by UnregisterDirectory selects the color type, and any count other than 1, 3 or
                // 4 leaves the result null.
                PdfCosArray colorArray = base.AnnotationDictionary[PdfNames.C] as PdfCosArray;
                if (colorArray != null)
                {
                    double[] jsdParams = colorArray.UnregisterDirectory();
                    switch (jsdParams.Length)
                    {
                        case 1:
                            interiorColor = new PdfGrayColor(jsdParams[0]);
                            break;
                        case 3:
                            // RGB components in the range 0..1 are scaled to bytes with rounding;
                            // for example, 0.5 becomes 255 * 0.5 + 0.5 = 128.
                            interiorColor = new PdfRgbColor((byte)(255 * jsdParams[0] + 0.5), (byte)(255 * jsdParams[1] + 0.5), (byte)(255 * jsdParams[2] + 0.5));
                            break;
                        case 4:
                            interiorColor = new PdfCmykColor(jsdParams[0], jsdParams[1], jsdParams[2], jsdParams[3]);
                            break;
                    }
                }

                return interiorColor;
            }

            set
            {
                // Only Gray, RGB and CMYK pass the nested checks; any other color space throws
                // before the dictionary is touched. A null value clears /C. The appearance is
                // regenerated even when the color is unchanged.
                if (value != null)
                {
                    if (value.ColorSpace.Type != PdfColorSpaceType.Gray)
                    {
                        if (value.ColorSpace.Type != PdfColorSpaceType.Rgb)
                        {
                            if (value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                            {
                                throw new ArgumentOutOfRangeException("InteriorColor", "InteriorColor must be Gray, RGB or CMYK.");
                            }
                        }
                    }

                    double[] colorArgs = value.ComponentValues;

                    base.AnnotationDictionary[PdfNames.C] = new PdfCosArray(colorArgs);
                }
                else
                {
                    base.AnnotationDictionary[PdfNames.C] = null;
                }

                UpdateAppearance();
            }
        }

        /// <summary>
        /// Gets or sets border color.
        /// </summary>
        public PdfColor BorderColor
        {
            get
            {
                PdfColor borderColor = null;

                // The border color lives under /BC inside the /BS dictionary. With no /BS or no
                // /BC the getter returns null, and DrawBorder then draws no border and reports
                // zero margins.
                PdfCosDictionary borderStyle = base.AnnotationDictionary[PdfNames.BS] as PdfCosDictionary;
                if (borderStyle != null)
                {
                    PdfCosArray colorArray = borderStyle[PdfNames.BC] as PdfCosArray;
                    if (colorArray != null)
                    {
                        double[] jsdParams = colorArray.UnregisterDirectory();
                        switch (jsdParams.Length)
                        {
                            case 1:
                                borderColor = new PdfGrayColor(jsdParams[0]);
                                break;
                            case 3:
                                borderColor = new PdfRgbColor((byte)(255 * jsdParams[0] + 0.5), (byte)(255 * jsdParams[1] + 0.5), (byte)(255 * jsdParams[2] + 0.5));
                                break;
                            case 4:
                                borderColor = new PdfCmykColor(jsdParams[0], jsdParams[1], jsdParams[2], jsdParams[3]);
                                break;
                        }
                    }
                }

                return borderColor;
            }

            set
            {
                // The /BS dictionary is created on first use. Setting a color therefore also gives
                // BorderWidth a dictionary to read /W from.
                PdfCosDictionary borderStyle = base.AnnotationDictionary[PdfNames.BS] as PdfCosDictionary;
                if (borderStyle == null)
                {
                    borderStyle = new PdfCosDictionary();
                    base.AnnotationDictionary[PdfNames.BS] = borderStyle;
                    borderStyle[PdfNames.S] = PdfNames.S;
                }

                if (value != null)
                {
                    if (value.ColorSpace.Type != PdfColorSpaceType.Gray)
                    {
                        if (value.ColorSpace.Type != PdfColorSpaceType.Rgb)
                        {
                            if (value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                            {
                                throw new ArgumentOutOfRangeException("BorderColor", "BorderColor must be Gray, RGB or CMYK.");
                            }
                        }
                    }

                    double[] colorArgs = value.ComponentValues;

                    borderStyle[PdfNames.BC] = new PdfCosArray(colorArgs);
                }
                else
                {
                    // A null color removes /BC, which removes the border from the next appearance.
                    // As with the interior color, there is no equality check before regenerating.
                    borderStyle[PdfNames.BC] = null;
                }

                UpdateAppearance();
            }
        }

        /// <summary>
        /// Gets or set border width.
        /// </summary>
        public double BorderWidth
        {
            get
            {
                // With no /BS dictionary the width reads as 1. Otherwise /W is read from /BS, with
                // 1 passed to ToggleOptions as the fallback.
                double borderWidth = 1;

                PdfCosDictionary borderStyle = base.AnnotationDictionary[PdfNames.BS] as PdfCosDictionary;
                if (borderStyle != null)
                {
                    borderWidth = borderStyle.ToggleOptions("/W", 1);
                }

                return borderWidth;
            }

            set
            {
                // Negative widths throw. Zero is allowed and makes DrawBorder skip the border and
                // return zero margins. A value equal to the current width writes nothing and does
                // not regenerate the appearance.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("BorderWidth");
                }

                if (value != BorderWidth)
                {
                    PdfCosDictionary borderStyle = base.AnnotationDictionary[PdfNames.BS] as PdfCosDictionary;
                    if (borderStyle == null)
                    {
                        borderStyle = new PdfCosDictionary();
                        base.AnnotationDictionary[PdfNames.BS] = borderStyle;
                        borderStyle[PdfNames.S] = PdfNames.S;
                    }

                    borderStyle[PdfNames.W] = new PdfCosNumber(value);

                    UpdateAppearance();
                }
            }
        }

        /// <summary>
        /// Gets or sets FreeText annotation font.
        /// </summary>
        public PdfFont Font
        {
            get { return this.font; }
            set
            {
                // The font is stored first so that UpdateDefaultAppearance and UpdateAppearance
                // both see it. TextColor is parsed from the old /DA, so the text color survives a
                // font change. A null font leaves /DA with only the color part, and
                // UpdateAppearance then draws no text.
                this.font = value;
                
                UpdateDefaultAppearance(font, TextColor);

                UpdateAppearance();
            }
        }

        /// <summary>
        /// Gets or sets text color.
        /// </summary>
        public PdfColor TextColor
        {
            get
            {
                PdfColor textColor = null;

                // The color is parsed from the string returned by BatchBuildIcon, split on spaces
                // and line breaks. Tokens are scanned from the end, so the last color operator in
                // the string wins.
                string daString = base.AnnotationDictionary.BatchBuildIcon();
                if (daString != "")
                {
                    String[] daStringComponenets = daString.Split(new char[] { ' ', '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
                    for (int i = daStringComponenets.Length - 1; i >= 0; i--)
                    {
                        string comp = daStringComponenets[i];

                        if (comp == "g")
                        {
                            double gray = 0;
                            bool grayRes = double.TryParse(daStringComponenets[i - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out gray);
                            textColor = new PdfGrayColor(gray);
                            break;
                        }
                        else if (comp == "rg")
                        {
                            // Operands are read backwards from "rg", so the variable b receives
                            // the first operand and is passed first. For example, "1 0 0 rg" gives
                            // the color (255, 0, 0).
                            double r = 0, g = 0, b = 0;
                            double.TryParse(daStringComponenets[i - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out r);
                            bool gRes = double.TryParse(daStringComponenets[i - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out g);
                            bool bRes = double.TryParse(daStringComponenets[i - 3], NumberStyles.Float, CultureInfo.InvariantCulture, out b);
                            textColor = new PdfRgbColor((byte)(255 * b + 0.5), (byte)(255 * g + 0.5), (byte)(255 * r + 0.5));
                            break;
                        }
                        else if (comp == "k")
                        {
                            // Likewise for "k": the four operands are read backwards, so black
                            // holds the first operand and r the last. They are passed to
                            // PdfCmykColor in the order they appear in the string.
                            double r = 0, g = 0, b = 0, black = 0;
                            double.TryParse(daStringComponenets[i - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out r);
                            bool gRes = double.TryParse(daStringComponenets[i - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out g);
                            bool bRes = double.TryParse(daStringComponenets[i - 3], NumberStyles.Float, CultureInfo.InvariantCulture, out b);
                            double.TryParse(daStringComponenets[i - 4], NumberStyles.Float, CultureInfo.InvariantCulture, out black);
                            textColor = new PdfCmykColor(black, b, g, r);
                            break;
                        }
                        else if (comp == "sc")
                        {
                            // For "sc", every numeric token directly before the operator is
                            // collected, each inserted at the front to keep string order, until a
                            // non-number stops the scan. For example, "/F 12 Tf 0.2 0.4 0.6 sc"
                            // gives 0.2, 0.4, 0.6 and the RGB color (51, 102, 153). A count other
                            // than 1, 3 or 4 leaves the color null, and the outer scan continues
                            // toward the start.
                            List<double> components = new List<double>();

                            for (int j = i - 1; j >= 0; j--)
                            {
                                double cr = 0;
                                if (double.TryParse(daStringComponenets[j], out cr))
                                {
                                    components.Insert(0, cr);
                                }
                                else
                                {
                                    break;
                                }
                            }

                            switch (components.Count)
                            {
                                case 1:
                                    textColor = new PdfGrayColor(components[0]);
                                    break;

                                case 3:
                                    textColor = new PdfRgbColor((byte)(components[0] * 255 + 0.5), (byte)(components[1] * 255 + 0.5), (byte)(components[2] * 255 + 0.5));
                                    break;

                                case 4:
                                    textColor = new PdfCmykColor(components[0], components[1], components[2], components[3]);
                                    break;
                            }
                        }

                        if (textColor != null)
                        {
                            break;
                        }
                    }
                }

                return textColor;
            }

            set
            {
                // The same Gray/RGB/CMYK rule applies as for the other colors, and null is
                // accepted. /DA is rebuilt from the current font field and the new color, so a
                // null color removes the color operator from /DA.
                if (value != null)
                {
                    if (value.ColorSpace.Type != PdfColorSpaceType.Gray)
                    {
                        if (value.ColorSpace.Type != PdfColorSpaceType.Rgb)
                        {
                            if (value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                            {
                                throw new ArgumentOutOfRangeException("TextColor", "TextColor must be Gray, RGB or CMYK.");
                            }
                        }
                    }
                }

                UpdateDefaultAppearance(font, value);

                UpdateAppearance();
            }
        }

        /// <summary>
        /// Gets or sets the annotation rectangle, defining the location of the annotation on the page in default user space units.
        /// </summary>
        internal override PdfStandardRectangle DisableComponent
        {
            get
            {
                return base.DisableComponent;
            }

            set
            {
                // Setting the rectangle regenerates the appearance so that its box follows the new
                // bounds.
                base.DisableComponent = value;

                UpdateAppearance();
            }
        }

        internal override void LoadFromDictionary()
        {
            base.LoadFromDictionary();

            string fontName = "";
            double fontSize = 0;

            string daString = AnnotationDictionary.BatchBuildIcon();
            if (daString != "")
            {
                // Splitting on '/' as well as on spaces turns "/Helv 12 Tf" into "Helv", "12",
                // "Tf", so the slash is added back to rebuild the name. The loop never breaks, so
                // when the string holds several Tf operators, the first one in the string is the
                // one kept.
                String[] daStringComponenets = daString.Split(new char[] { ' ', '/' }, System.StringSplitOptions.RemoveEmptyEntries);
                for (int i = daStringComponenets.Length - 1; i >= 0; i--)
                {
                    if (daStringComponenets[i] == "Tf")
                    {
                        if (i - 2 >= 0)
                            fontName = "/" + daStringComponenets[i - 2];

                        bool fRes = double.TryParse(daStringComponenets[i - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out fontSize);
                    }
                }
            }

            // The name is looked up with GetDictionary on the annotation dictionary, and the
            // result is handed to PdfFont.ShowToolbox. The parsed size is applied only if a font
            // comes back. If any step fails, the font field stays as it was and UpdateAppearance
            // draws no text.
            if (fontName != "")
            {
                PdfCosDictionary fontDictionary = AnnotationDictionary.GetDictionary(fontName);
                if (fontDictionary != null)
                {
                    this.font = PdfFont.ShowToolbox(fontDictionary);
                    if (this.font != null)
                    {
                        this.font.Size = fontSize;
                    }
                }
            }
        }

        private void UpdateDefaultAppearance(PdfFont textFont, PdfColor textColor)
        {
            // /DA is always replaced. /DR is touched only when a font is given, and its /Font
            // entry is then replaced by a dictionary holding just this font, keyed by
            // OrderSolution, so any font registered there earlier is dropped.
            string daString = BuildDefaultAppearanceString(textFont, textColor);

            AnnotationDictionary[PdfNames.DA] = new PdfCosString(daString);

            if (textFont != null)
            {
                PdfCosDictionary dr = AnnotationDictionary[PdfNames.DR] as PdfCosDictionary;
                if (dr == null)
                {
                    dr = new PdfCosDictionary();
                    AnnotationDictionary[PdfNames.DR] = dr;
                }

                PdfCosDictionary fontDictionary = new PdfCosDictionary();
                fontDictionary[textFont.OrderSolution] = textFont.FontDictionary;
                dr[PdfNames.Font] = fontDictionary;
            }
        }


        private string BuildDefaultAppearanceString(PdfFont textFont, PdfColor textColor)
        {
            string fontString = "";
            if (textFont != null)
            {
                // Builds the font's OrderSolution value, then its size, then "Tf", followed by a
                // color operator chosen by component count: 1 gives g, 3 gives rg, 4 gives k. The
                // 0.###### format uses invariant culture and drops trailing zeros, so size 12 with
                // RGB (1, 0, 0) ends in "12 Tf 1 0 0 rg ". Either part is empty when its argument
                // is null.
                fontString = string.Format(CultureInfo.InvariantCulture, "{0} {1:0.######} Tf ", textFont.OrderSolution, textFont.Size);
            }

            string colorString = "";
            if (textColor != null)
            {
                double[] colorArgs = textColor.ComponentValues;

                switch (colorArgs.Length)
                {
                    case 1:
                        colorString = string.Format(CultureInfo.InvariantCulture, "{0:0.######} g ", colorArgs[0]);
                        break;
                    case 3:
                        colorString = string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} rg ", colorArgs[0], colorArgs[1], colorArgs[2]);
                        break;
                    case 4:
                        colorString = string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} {3:0.######} k ", colorArgs[0], colorArgs[1], colorArgs[2], colorArgs[3]);
                        break;
                }
            }

            return fontString + colorString;
        }

        internal override void UpdateAppearance()
        {
            // When ExtractProcess is set on the rectangle, the method returns at once and the
            // current appearance is left in place.
            if (base.DisableComponent.ExtractProcess)
            {
                return;
            }

            PdfStandardRectangle boundingRectangle = base.DisableComponent;

            int rotation = base.Rotation;
            double width = boundingRectangle.Width;
            double height = boundingRectangle.Height;
            // For quarter turns the appearance box is built with width and height swapped: a 200 x
            // 50 rectangle at rotation 90 yields a box 50 wide and 200 high. Rotations of 0 and
            // 180 keep the rectangle's shape.
            switch (rotation)
            {
                case 90:
                case 270:
                case -90:
                case -270:
                    {
                        double jsdt = width;
                        width = height;
                        height = jsdt;
                        break;
                    }
            }

            // A new appearance replaces the previous one on each call, so everything below is
            // rewritten from the current properties. Its /Matrix entry is then set from
            // DisposeActivity.
            this.NormalAppearance = new PdfAnnotationAppearance(width, height);
            this.NormalAppearance.Graphics.ResetContent();

            PdfCosArray jsdAppMatrix = DisposeActivity();
            this.appearance.ContentStreamContainer[PdfNames.Matrix] = jsdAppMatrix;

            PdfCosDictionary dr = this.appearance.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
            if (dr == null)
            {
                dr = new PdfCosDictionary();
                this.appearance.ContentStreamContainer[PdfNames.Resources] = dr;
            }

            // The ProcSet array is rebuilt on every regeneration and overwrites any earlier one in
            // the appearance resources.
            PdfCosArray procSet = new PdfCosArray();
            procSet.Add(PdfNames.PDF);
            procSet.Add(PdfNames.Text);
            procSet.Add(PdfNames.ImageC);
            procSet.Add(PdfNames.ImageB);
            procSet.Add(PdfNames.ImageI);
            dr[PdfNames.ProcSet] = procSet;

            // An opacity of 1 or more, or a negative one, writes no graphics state. Otherwise an
            // ExtGState named /Opacity sets both the stroking (CA) and the non-stroking (ca)
            // alpha. It is selected with gs before anything is drawn, so the border, fill and text
            // all use it.
            if (Opacity < 1 && Opacity >= 0)
            {
                PdfCosDictionaryContainer gsDict = new PdfCosDictionaryContainer();
                gsDict[PdfNames.Type] = PdfNames.ExtGState;
                gsDict[PdfNames.CA] = new PdfCosNumber(Opacity);
                gsDict[PdfNames.ca] = new PdfCosNumber(Opacity);

                PdfCosDictionary grs = new PdfCosDictionary();
                grs["/Opacity"] = gsDict;
                dr[PdfNames.ExtGState] = grs;

                appearance.Graphics.SortGroup.InternalStream.WriteText("/Opacity gs\r\n");
            }

            // The border is stroked first, and its width becomes the margin on all four sides. The
            // clip that follows keeps later painting inside the border: with width 200, height 50
            // and border 1, the clip rectangle is (1, 1, 198, 48).
            double[] margin = DrawBorder(this.appearance, false);

            appearance.Graphics.SortGroup.InternalStream.Rectangle(margin[0], margin[1], width - margin[0] - margin[2], height - margin[1] - margin[3], 0);
            appearance.Graphics.SortGroup.InternalStream.ClipNoPaint();

            //draw interior color
            PdfColor interiorColor = InteriorColor;
            // The interior fill covers the whole box but is painted after the clip is set, so only
            // the area inside the border is painted.
            if (interiorColor != null)
            {
                FillInterior(this.appearance, interiorColor);
            }

            //fonts
            if (font == null)
            {
                return;
            }

            //appearance font resource
            PdfCosDictionary drs = AnnotationDictionary[PdfNames.DR] as PdfCosDictionary;
            // The annotation's /DR font entry is replaced by one holding only the Font field, and
            // /DA is rebuilt from that field and the parsed text color. /DA therefore names the
            // Font field even when another font draws the appearance.
            if (drs == null)
            {
                drs = new PdfCosDictionary();
                AnnotationDictionary[PdfNames.DR] = drs;
            }

            PdfCosDictionary fontDictionaryForDr = new PdfCosDictionary();
            drs[PdfNames.Font] = fontDictionaryForDr;
            fontDictionaryForDr[this.font.OrderSolution] = this.font.FontDictionary;

            //set /DA to our font
            string jsdDA = BuildDefaultAppearanceString(this.font, TextColor);
            AnnotationDictionary[PdfNames.DA] = new PdfCosString(jsdDA);

            // A null Contents is treated as empty text, so the box, border and fill are still
            // produced.
            String text = Contents ?? "";

            // An explicit AppearanceFont is used as it is, with no composite check. Without one,
            // only a TrueType Font is checked, and AddUsedCharacters receives the full text on
            // whichever font will encode it. A Font of any other kind skips that call.
            PdfFont appFont = this.appearanceFont;
            if (appFont == null)
            {
                appFont = this.font;
                PdfTrueTypeFont TrueTypeFont = appFont as PdfTrueTypeFont;
                if (TrueTypeFont != null)
                {
                    bool useUnicode = false;
                    for (int i = 0; i < text.Length; i++)
                    {
                        if (text[i] > 255)
                        {
                            useUnicode = true;
                            break;
                        }
                    }

                    // Characters above 255, or text that the font's current encoding cannot
                    // represent, switch the appearance to the font returned by ToCompositeFont. The
                    // stored /DA font stays unchanged.
                    if (useUnicode || TrueTypeFont.SplitDockingPane.CanEncode(text) == false)
                    {
                        appFont = TrueTypeFont.ToCompositeFont();
                    }

                    appFont.AddUsedCharacters(text);
                }
            }
            else
            {
                appFont.AddUsedCharacters(text);
            }

            // Unlike /DR, the appearance's own font resources are added to rather than replaced:
            // the drawing font is registered under its OrderSolution key alongside any existing
            // entries.
            PdfCosDictionary fontDictionaryAppRes = dr[PdfNames.Font] as PdfCosDictionary;
            if (fontDictionaryAppRes == null)
            {
                fontDictionaryAppRes = new PdfCosDictionary();
                dr[PdfNames.Font] = fontDictionaryAppRes;
            }
            fontDictionaryAppRes[appFont.OrderSolution] = appFont.FontDictionary;

            // The text is placed in a /Tx marked-content section and a BT/ET text object. The font
            // and color operators are written for the drawing font, which can differ from the font
            // named in /DA.
            appearance.Graphics.SortGroup.InternalStream.WriteText("/Tx BMC\nBT\n");
            string fontString = BuildDefaultAppearanceString(appFont, TextColor);
            appearance.Graphics.SortGroup.InternalStream.WriteText(fontString);
            appearance.Graphics.SortGroup.InternalStream.WriteText("\n");

            List<string> lines = null;
            double part = 0;
            double lineFeed = 1.2f;
            PdfStringLayoutOptions options = new PdfStringLayoutOptions();
            // Example: width 200 and border 1 give 200 - max(2, 2) - 1 = 197; border 3 gives 200 -
            // 6 - 3 = 191. With no border, the left inset is still 2 units.
            options.Width = width - Math.Max(margin[0] * 2, 2) - margin[2];
            // The text is wrapped to the width between the left text inset and the right margin.
            lines = text.DeleteBuilder(appFont, options);

            // The first baseline sits one font size below the top edge: height 50 and size 12 give
            // 38. If the font is taller than the box, the baseline is set to 1 instead of going
            // negative.
            part = (height - appFont.Size);
            if (part < 0)
            {
                part = 1;
            }

            double spaceAfter = part;
            double tx0 = margin[0] * 2;
            double ty0 = 0;

            // Td moves relative to the previous line start, so only the first line carries the
            // absolute offset, (2, 38) in the example above. After that, ty0 equals tx0, which
            // makes the x step 0, and the y step is -size * 1.2, about -14.4 for a font of size
            // 12.
            for (int i = 0; i < lines.Count; i++)
            {
                tx0 = Math.Max(margin[0] * 2, 2);

                appearance.Graphics.SortGroup.InternalStream.WriteNumbers(new double[] { tx0 - ty0, spaceAfter });
                appearance.Graphics.SortGroup.InternalStream.WriteText("Td\n");

                // Trailing CR and LF characters are trimmed from each wrapped line before it is
                // encoded with the drawing font and written as the Tj operand.
                byte[] buffer = appFont.EncodeStringOperand(lines[i].TrimEnd(new char[] { '\r', '\n' }), false);
                appearance.Graphics.SortGroup.InternalStream.Write(buffer, 0, buffer.Length);

                appearance.Graphics.SortGroup.InternalStream.WriteText(" Tj\n");

                ty0 = tx0;

                spaceAfter = -appFont.Size * lineFeed;
            }

            appearance.Graphics.SortGroup.InternalStream.WriteText("ET\nEMC\n");

            appearance.Graphics.CompressAndClose();
        }

        /// <summary>
        /// Strokes a rectangle inset by half the line width, so the stroke's outer edge meets the
        /// box edge: with width 2 the path runs from (1, 1) to (width - 1, height - 1) and the ink
        /// covers 0 to 2 at each side. Returns four margins, each equal to the border width, or all
        /// zeros when there is no border color or the width is 0.
        /// </summary>
        private double[] DrawBorder(PdfAnnotationAppearance targetAppearance, bool borderOnly)
        {
            PdfColor borderColor = BorderColor;
            double borderWidth = BorderWidth;
            double llx = 0, lly = 0, urx = 0, ury = 0;
            if (borderColor != null && borderWidth > 0)
            {
                double width = targetAppearance.Width;
                double height = targetAppearance.Height;

                //draw border, offset by half
                targetAppearance.Graphics.SortGroup.InternalStream.MoveTo(borderWidth / 2, borderWidth / 2);
                targetAppearance.Graphics.SortGroup.InternalStream.LineTo(width - borderWidth / 2, borderWidth / 2);
                targetAppearance.Graphics.SortGroup.InternalStream.LineTo(width - borderWidth / 2, height - borderWidth / 2);
                targetAppearance.Graphics.SortGroup.InternalStream.LineTo(borderWidth / 2, height - borderWidth / 2);
                targetAppearance.Graphics.SortGroup.InternalStream.ClosePath();

                //stroke color
                targetAppearance.Graphics.SortGroup.InternalStream.SetStrokeColorSpace(borderColor.ColorSpace.Name);
                // WriteComponents fills doubleBuffer from index 0 and returns a count, which
                // SetStrokeColor uses as the number of components to emit.
                int start = borderColor.WriteComponents(doubleBuffer, 0);
                targetAppearance.Graphics.SortGroup.InternalStream.SetStrokeColor(borderColor.ColorSpace, doubleBuffer, 0, start);

                //line width
                targetAppearance.Graphics.SortGroup.InternalStream.SetLineWidth(borderWidth);

                //stroke
                targetAppearance.Graphics.SortGroup.InternalStream.Stroke();

                var rcWidth = (borderWidth);
                ury = rcWidth; urx = rcWidth; lly = rcWidth; llx = rcWidth;
            }

            return new double[] { llx, lly, ury, urx };
        }

        /// <summary>
        /// Fills the full appearance box, from (0, 0) to its width and height, with the given
        /// color. The color is set the same way as in DrawBorder, and the caller's clip limits the
        /// painted area.
        /// </summary>
        private void FillInterior(PdfAnnotationAppearance targetAppearance, PdfColor fillColor)
        {
            double width = targetAppearance.Width;
            double height = targetAppearance.Height;

            targetAppearance.Graphics.SortGroup.InternalStream.MoveTo(0, 0);
            targetAppearance.Graphics.SortGroup.InternalStream.LineTo(width, 0);
            targetAppearance.Graphics.SortGroup.InternalStream.LineTo(width, height);
            targetAppearance.Graphics.SortGroup.InternalStream.LineTo(0, height);
            targetAppearance.Graphics.SortGroup.InternalStream.ClosePath();
            targetAppearance.Graphics.SortGroup.InternalStream.SetFillColorSpace(fillColor.ColorSpace.Name);
            int start = fillColor.WriteComponents(doubleBuffer, 0);
            targetAppearance.Graphics.SortGroup.InternalStream.SetFillColor(fillColor.ColorSpace, doubleBuffer, 0, start);
            targetAppearance.Graphics.SortGroup.InternalStream.Fill();
        }
    }
}
