/*
 * Builds the normal appearance stream for a text box field's widget. It sizes the appearance to
 * the widget bounds, clips to the area inside the margins, registers the font in the widget's /DR
 * and in the appearance resources, then writes a marked-content text block. That block holds Td/Tj
 * pairs for each wrapped line or, for comb fields, for each character. The Align property reads /Q
 * up the /Parent chain, and setting it calls UpdateAppearance again. A font size of 0 means auto:
 * a size is computed for the drawing and reset afterwards when the field's own font object was
 * used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// This class represents the widget annotation of a text box form field.
    /// This kind of annotation is commonly used in forms.
    /// </summary>
    public partial class PdfTextBoxWidget : PdfFieldWidget
    {
        /// <summary>
        /// Initializes new instance of the PdfTextBoxWidget class.
        /// </summary>
        public PdfTextBoxWidget()
        {
        }

        /// <summary>
        /// Wraps an existing annotation dictionary instead of creating a new one.
        /// </summary>
        internal PdfTextBoxWidget(PdfCosDictionary dictionary)
            : base(dictionary)
        {
        }

        /// <summary>
        /// Null when the associated field is not a PdfTextBoxField; UpdateAppearance dereferences
        /// it without a check.
        /// </summary>
        internal PdfTextBoxField TextBoxField
        {
            get { return Field as PdfTextBoxField; }
        }

        /// <summary>
        /// Gets or sets the horizontal alignment of form field's text.
        /// </summary>
        public PdfStringHorizontalAlign Align
        {
            // Resolves the inherited /Q value from the widget dictionary first, then from each
            // ancestor reached through /Parent. -1 marks a missing entry, and if no level has one
            // the result is the enum value cast from 0.
            get
            {
                var parent = AnnotationDictionary[PdfNames.Parent] as PdfCosDictionary;
                int align = AnnotationDictionary.PublishAction(PdfNames.Q, -1);
                while (align == -1 && parent != null)
                {
                    align = parent.PublishAction(PdfNames.Q, -1);
                    parent = parent[PdfNames.Parent] as PdfCosDictionary;
                }

                if (align == -1)
                    align = 0;

                return (PdfStringHorizontalAlign)align;
            }

            set
            {
                // Compared against the inherited value, so an assignment that matches the
                // effective alignment neither stores /Q on the widget nor redraws.
                if (value != Align)
                {
                    // Written only to the widget dictionary, so it overrides any /Q found on a
                    // parent.
                    AnnotationDictionary[PdfNames.Q] = new PdfCosNumber((double)(int)value);
                    UpdateAppearance();
                }
            }
        }

        internal override void UpdateAppearance()
        {
            // No appearance is built at all while ExtractProcess is set.
            if (DisableComponent.ExtractProcess)
                return;

            PdfStandardRectangle bounds = DisableComponent;

            // For quarter turns of either sign, width and height are swapped, so a 100x20 widget
            // gets a 20x100 appearance box; the /Matrix from DisposeActivity is attached to the
            // new stream.
            int rotation = Rotation;
            double width = bounds.Width;
            double height = bounds.Height;

            if (rotation == 90 || rotation == 270 || rotation == -90 || rotation == -270)
            {
                double temp = width;
                width = height;
                height = temp;
            }

            NormalAppearance = new PdfAnnotationAppearance(width, height);
            NormalAppearance.Graphics.ResetContent();

            PdfCosArray matrix = DisposeActivity();
            appearance.ContentStreamContainer[PdfNames.Matrix] = matrix;

            PublishAction(appearance);
            var margin = DeployRegistry(appearance, false);

            // The margin array is read as left, bottom, right, top: with width 100 and margins of
            // 1, the clip rectangle starts at x 1 and is 98 wide.
            DialogStream.Rectangle(appearance.Graphics.SortGroup.InternalStream, margin[0], margin[1], width - margin[0] - margin[2], height - margin[1] - margin[3], 0);
            DialogStream.ClipNonZero(appearance.Graphics.SortGroup.InternalStream);

            // Each comb cell gets an equal share of the width, e.g. 100 / MaxLength 5 = 20 points,
            // and the comb branch below centres one character per cell.
            double comboBoxCharacterWidth = 0.0;
            if (TextBoxField.Comb)
            {
                comboBoxCharacterWidth = width / (double)TextBoxField.MaxLength;

                // Divider lines are drawn only when the field dictionary has an "/XFld" entry and
                // the left margin is positive: MaxLength - 1 full-height lines, e.g. at x 20, 40,
                // 60 and 80 for five cells.
                if (TextBoxField.FieldDictionary["/XFld"] != null && margin[0] > 0)
                {
                    PdfPen pen = new PdfPen(BorderColor, 1.0);

                    for (int i = 1; i < TextBoxField.MaxLength; i++)
                    {
                        appearance.Graphics.DrawLine(pen, (i * comboBoxCharacterWidth), 0, (i * comboBoxCharacterWidth), height);
                    }
                }
            }

            // Without a font, the appearance keeps only what was drawn so far and no text block is
            // written.
            if (Font == null) return;

            // add resources
            PdfCosDictionary resources = AnnotationDictionary[PdfNames.DR] as PdfCosDictionary;

            if (resources == null)
            {
                resources = new PdfCosDictionary();
                AnnotationDictionary[PdfNames.DR] = resources;
            }

            // The /Font subdictionary of /DR is replaced on every call, so it lists only the
            // current Font under its OrderSolution name.
            PdfCosDictionary fonts = new PdfCosDictionary();
            resources[PdfNames.Font] = fonts;

            fonts[Font.OrderSolution] = Font.FontDictionary;

            // /DA is built from the field's Font even when a different font is chosen below for
            // drawing.
            string textOperators = ResolveDeployment(Font, TextColor);
            AnnotationDictionary[PdfNames.DA] = new PdfCosString(textOperators);
            string textToAdd = TextBoxField.Text ?? "";

            PdfFont annotationFont = appearanceFont;

            if (annotationFont == null)
            {
                annotationFont = Font;

                PdfTrueTypeFont trueTypeFont = annotationFont as PdfTrueTypeFont;
                if (trueTypeFont != null)
                {
                    // A single character above 255 cannot be a one-byte code, so the scan stops at
                    // the first one found.
                    bool hasLargerCharacters = false;

                    for (int i = 0; i < textToAdd.Length; i++)
                    {
                        if ((int)textToAdd[i] > 255)
                        {
                            hasLargerCharacters = true;
                            break;
                        }
                    }

                    // The same switch happens when the current encoding cannot represent the text.
                    // The derived font gets the used characters registered through AddUsedCharacters.
                    if (hasLargerCharacters || !trueTypeFont.SplitDockingPane.CanEncode(textToAdd))
                    {
                        annotationFont = trueTypeFont.ToCompositeFont();
                        annotationFont.AddUsedCharacters(textToAdd);
                    }
                }
            }
            else
            {
                annotationFont.AddUsedCharacters(textToAdd);
            }

            // The font actually used for drawing is registered in the appearance resources, which
            // are created on demand; /ProcSet is replaced each time.
            PdfCosDictionary appResources = appearance.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;

            if (appResources == null)
            {
                appResources = new PdfCosDictionary();
                appearance.ContentStreamContainer[PdfNames.Resources] = appResources;
            }

            PdfCosDictionary appFonts = appResources[PdfNames.Font] as PdfCosDictionary;
            if (appFonts == null)
            {
                appFonts = new PdfCosDictionary();
                appResources[PdfNames.Font] = appFonts;
            }

            appFonts[annotationFont.OrderSolution] = annotationFont.FontDictionary;

            PdfCosArray procSet = new PdfCosArray();
            procSet.Add(PdfNames.PDF);
            procSet.Add(PdfNames.Text);
            procSet.Add(PdfNames.ImageC);
            procSet.Add(PdfNames.ImageB);
            procSet.Add(PdfNames.ImageI);

            appResources[PdfNames.ProcSet] = procSet;

            // Opens the /Tx marked-content sequence and a text object with fill rendering and zero
            // character spacing; "ET\nEMC\n" closes both at the end.
            BookmarkHelper.WriteText(appearance.Graphics.SortGroup.InternalStream, "/Tx BMC\nBT\n0 Tr\n0 Tc\n");

            textOperators = ResolveDeployment(annotationFont, TextColor);

            // For auto size on a single line with text, the size starts at 10 and is scaled so the
            // text fits width - 4. Example: width 104 and text width 200 give factor 0.5, so size
            // 5, with a floor of 4. If the bounding-box height then reaches the box height, the
            // size drops to 80% of the box: a 1000-unit box span at size 30 in a 20-point box
            // gives 30 * 16 / 30 = 16.
            bool fontSizeNotSet = Font.Size == 0;

            if (fontSizeNotSet)
            {
                annotationFont.Size = 10;

                if (!TextBoxField.Multiline)
                {
                    if (textToAdd != "")
                    {
                        double textWidth = annotationFont.GetTextWidth(textToAdd);
                        double widthFittingSize = (width - 4.0) / textWidth;
                        annotationFont.Size = annotationFont.Size * widthFittingSize;

                        if (annotationFont.Size < 4)
                            annotationFont.Size = 4;

                        double height2 = (annotationFont.Metrics.BoundingBox.URY - annotationFont.Metrics.BoundingBox.LLY) * annotationFont.Size / 1000.0;

                        if (height2 >= height)
                        {
                            annotationFont.Size = annotationFont.Size * (0.8 * height) / height2;
                        }
                    }
                }

                // Rebuilt so that the Tf operator carries the computed size.
                textOperators = ResolveDeployment(annotationFont, TextColor);
            }

            BookmarkHelper.WriteText(appearance.Graphics.SortGroup.InternalStream, textOperators);
            BookmarkHelper.WriteText(appearance.Graphics.SortGroup.InternalStream, "\n");

            // XFA presence affects only where the first multiline baseline is placed.
            bool hasXfa = Field.Form != null ? Field.Form.CosDictionary[PdfNames.XFA] != null : false;

            List<string> textLines = null;
            double boundsHeightAdjustment = 0;
            // Line spacing factor: each line steps down size * 1.2, e.g. 12 points at size 10.
            double lineHeight = 1.2f;

            // Multiline text is wrapped to width - 4 with long words forced to break. The first
            // baseline is measured from the bottom of the box: with padding it is height - 2 -
            // size * 1.2 (height 50, size 10 gives 36), otherwise height - size (40), and with XFA
            // it is height - 1 - CapHeight.
            if (TextBoxField.Multiline)
            {
                var layoutOptions = new PdfStringLayoutOptions();

                if (Field.Form == null || Field.Form.FormFillOptions.PaddingForMultilineTextBoxFields)
                    layoutOptions.Width = width - 4;
                else
                    layoutOptions.Width = width - 4;

                layoutOptions.ForceLongWordsWrap = true;
                textLines = PackageStream.SplitLines(textToAdd, annotationFont, layoutOptions);

                // for form fields 
                if (!hasXfa)
                {
                    if (Field.Form == null || (Field.Form.FormFillOptions.PaddingForMultilineTextBoxFields && !fontSizeNotSet))
                    {
                        boundsHeightAdjustment = height - 2.0 - annotationFont.Size * lineHeight;
                    }
                    else
                    {
                        boundsHeightAdjustment = height - annotationFont.Size;
                    }
                }
                else
                {
                    boundsHeightAdjustment = height - 1.0 - annotationFont.CapHeight;
                }
            }
            else
            {
                // A single line is centred by cap height, e.g. (20 - 7) / 2 = 6.5. If the
                // descender depth (size 12 with Descent -250 gives 3) exceeds that, the baseline
                // is raised to it. When ascent plus descent exceed the box, the height is instead
                // split in their ratio.
                textLines = new List<string>();
                textLines.Add(textToAdd);

                boundsHeightAdjustment = (height - annotationFont.CapHeight) / 2;

                if (annotationFont.Metrics != null)
                {
                    var bottomLinePosition = -(annotationFont.Size * annotationFont.Metrics.Descent) / 1000;

                    if (bottomLinePosition > boundsHeightAdjustment)
                    {
                        boundsHeightAdjustment = bottomLinePosition;

                        var topLinePosition = (annotationFont.Size * annotationFont.Metrics.Ascent) / 1000;

                        if (topLinePosition + bottomLinePosition > height)
                        {
                            boundsHeightAdjustment = height * bottomLinePosition / (topLinePosition + bottomLinePosition);
                        }
                    }
                }
            }

            // A negative offset, from text taller than the box, is replaced by 1.
            if (boundsHeightAdjustment < 0)
                boundsHeightAdjustment = 1;

            double deltaY = boundsHeightAdjustment;
            // Td moves relative to the start of the previous line, so deltaX keeps the previous x
            // and each line writes x1 - deltaX; deltaY is the absolute start first, then a step
            // down.
            double x1 = margin[0] * 2;
            double deltaX = 0;
            double spaceX;

            if (!TextBoxField.Comb)
            {
                // Auto-sized multiline text shrinks when all lines overflow: 5 lines at size 10
                // need 60 points, so in a 50-point box the size becomes 10 * 50 / 60 ≈ 8.33. The
                // new font operators follow the earlier ones. Because fontSizeNotSet is true here,
                // the padded start is used only when there is no form.
                if (fontSizeNotSet && TextBoxField.Multiline)
                {
                    spaceX = textLines.Count * annotationFont.Size * lineHeight;

                    if (spaceX > height)
                    {
                        annotationFont.Size = (annotationFont.Size * height) / spaceX;
                        textOperators = ResolveDeployment(annotationFont, TextColor);
                        BookmarkHelper.WriteText(appearance.Graphics.SortGroup.InternalStream, textOperators);
                        BookmarkHelper.WriteText(appearance.Graphics.SortGroup.InternalStream, "\n");

                        if (Field.Form == null || Field.Form.FormFillOptions.PaddingForMultilineTextBoxFields && !fontSizeNotSet)
                        {
                            deltaY = height - 2.0 - annotationFont.Size * lineHeight;
                        }
                        else
                        {
                            deltaY = height - annotationFont.Size;
                        }
                    }
                }

                for (int i = 0; i < textLines.Count; i++)
                {
                    // Align is re-read for each line. Left and Justified use twice the left margin
                    // with a minimum of 2. Center uses (width - line width) / 2. Right uses width
                    // - (right margin + 2) - line width, e.g. 100 - 3 - 40 = 57. Any other value
                    // keeps the previous x1.
                    PdfStringHorizontalAlign hAlign = Align;

                    switch (hAlign)
                    {
                        case PdfStringHorizontalAlign.Left:
                        case PdfStringHorizontalAlign.Justified:
                            x1 = Math.Max(margin[0] * 2, 2);
                            break;
                        case PdfStringHorizontalAlign.Center:
                            x1 = (width - annotationFont.GetTextWidth(textLines[i])) / 2;
                            break;
                        case PdfStringHorizontalAlign.Right:
                            x1 = width - (margin[2] + 2.0) - annotationFont.GetTextWidth(textLines[i]);
                            break;
                    }

                    BookmarkHelper.WriteNumbers(appearance.Graphics.SortGroup.InternalStream, new double[] { x1 - deltaX, deltaY });
                    BookmarkHelper.WriteText(appearance.Graphics.SortGroup.InternalStream, "Td\n");
                    // Line breaks left at the end of wrapped lines are trimmed before the text is
                    // encoded as the Tj operand.
                    byte[] rawData = annotationFont.EncodeStringOperand(textLines[i].TrimEnd(new char[] { '\r', '\n' }), false);
                    appearance.Graphics.SortGroup.InternalStream.Write(rawData, 0, rawData.Length);
                    BookmarkHelper.WriteText(appearance.Graphics.SortGroup.InternalStream, " Tj\n");

                    deltaX = x1;
                    deltaY = -annotationFont.Size * lineHeight;
                }
            }
            else
            {
                // Right alignment shifts the characters into the last cells: MaxLength 5 with text
                // "ab" starts at cell 3. Every other alignment starts at cell 0.
                int startOffsetIndex = 0;

                PdfStringHorizontalAlign hAlign = Align;

                switch (hAlign)
                {
                    case PdfStringHorizontalAlign.Left:
                        startOffsetIndex = 0;
                        break;
                    case PdfStringHorizontalAlign.Right:
                        startOffsetIndex = TextBoxField.MaxLength - textToAdd.Length;
                        break;
                }

                double prevPosition = 0;

                for (int index = 0; index < textToAdd.Length; index++)
                {
                    // The loop runs over textToAdd, so it never runs when Text is null.
                    string text = TextBoxField.Text.Substring(index, 1);
                    double textWidth = annotationFont.GetTextWidth(text);
                    // Centres the glyph in its cell: cell 20 and glyph width 6 at cell 3 give 60 +
                    // 7 = 67. Td receives the difference from the previous position, and deltaY
                    // applies only to the first character.
                    double currentPosition = (startOffsetIndex + index) * comboBoxCharacterWidth + (comboBoxCharacterWidth - textWidth) / 2;
                    double positionOffset = currentPosition - prevPosition;

                    BookmarkHelper.WriteNumbers(appearance.Graphics.SortGroup.InternalStream, new double[] { positionOffset, deltaY });
                    BookmarkHelper.WriteText(appearance.Graphics.SortGroup.InternalStream, "Td\n");
                    byte[] rawData = annotationFont.EncodeStringOperand(textToAdd.Substring(index, 1), false);
                    appearance.Graphics.SortGroup.InternalStream.Write(rawData, 0, rawData.Length);
                    BookmarkHelper.WriteText(appearance.Graphics.SortGroup.InternalStream, " Tj\n");

                    prevPosition = currentPosition;
                    deltaY = 0;
                }
            }

            // When auto sizing changed the field's own Font object, its size is set back to 0 so
            // the field still reports auto size; a derived composite font keeps the computed size.
            if (fontSizeNotSet)
            {
                if ((object)Font == (object)annotationFont)
                {
                    Font.Size = 0;
                }
            }

            BookmarkHelper.WriteText(appearance.Graphics.SortGroup.InternalStream, "ET\nEMC\n");
            // Finishes the appearance stream after the text object and marked content are closed.
            appearance.Graphics.CompressAndClose();
        }
    }
}
