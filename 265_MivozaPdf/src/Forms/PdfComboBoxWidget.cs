/*
 * Builds the normal appearance stream of a combo box widget so that it shows the selected item's
 * text. UpdateAppearance swaps width and height for quarter turns and creates a fresh appearance
 * with the matrix from DisposeActivity. It clips to the rectangle inset by the offsets that
 * DeployRegistry returns. When a font is set and an item is selected, it records that font in the
 * widget's /DR and /DA. It then picks a font able to encode the item, registers it in the
 * appearance resources and writes one marked text block.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NETStandard;
using Mivoza.Pdf.Annotations;

namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// Encapsulates PDF combo box widget.
    /// </summary>
    public partial class PdfComboBoxWidget : PdfFieldWidget
    {
        /// <summary>
        /// Creates new instance of the PdfComboBoxWidget class.
        /// </summary>
        public PdfComboBoxWidget() : base()
        {
        }

        /// <summary>
        /// Used by PdfField.CreateWidget to wrap an existing widget dictionary of a combo box
        /// field.
        /// </summary>
        internal PdfComboBoxWidget(PdfCosDictionary widgetDictionary) : base(widgetDictionary) {}

        /// <summary>
        /// This is null when the owning field is not a PdfComboBoxField, and UpdateAppearance
        /// dereferences it.
        /// </summary>
        internal PdfComboBoxField ComboBoxField
        {
            get
            {
                return Field as PdfComboBoxField;
            }
        }

        internal override void UpdateAppearance()
        {
            // When ExtractProcess is set, no appearance work is done and the current
            // NormalAppearance stays in place.
            if (DisableComponent.ExtractProcess)
            {
                return;
            }

            PdfStandardRectangle resolution = DisableComponent;

            double width = resolution.Width;
            double height = resolution.Height;

            int rotation = Rotation;

            // For quarter turns the box is built in the rotated frame, so a 100 x 20 widget
            // rotated by 90 gets a 20 x 100 appearance.
            if (rotation == 90 || rotation == 270 || rotation == -90 || rotation == -270)
            {
                double tmp = width;
                width = height;
                height = tmp;
            }

            NormalAppearance = new PdfAnnotationAppearance(width, height);
            NormalAppearance.Graphics.ResetContent();

            PdfCosArray matrix = DisposeActivity();
            appearance.ContentStreamContainer[PdfNames.Matrix] = matrix;
            PublishAction(appearance);

            // Offsets 0 and 2 trim the width and offsets 1 and 3 trim the height of the clip
            // rectangle drawn next.
            double[] offset = DeployRegistry(appearance, false);

            Mivoza.Pdf.NETStandard.DialogStream.Rectangle(appearance.Graphics.SortGroup.InternalStream, offset[0], offset[1], width - offset[0] - offset[2], height - offset[1] - offset[3], 0);
            DialogStream.ClipNonZero(appearance.Graphics.SortGroup.InternalStream);

            // With no font or no selection, the appearance keeps only what was written up to the
            // clip.
            if (Font == null || ComboBoxField.SelectedIndex == -1)
            {
                return;
            }

            PdfCosDictionary drDictionary = AnnotationDictionary[PdfNames.DR] as PdfCosDictionary;
            if (drDictionary == null)
            {
                drDictionary = new PdfCosDictionary();
                AnnotationDictionary[PdfNames.DR] = drDictionary;
            }

            // A new /Font dictionary replaces any earlier one in /DR, so /DR lists only the widget
            // font under its OrderSolution key.
            PdfCosDictionary fontDictionary = new PdfCosDictionary();
            drDictionary[PdfNames.Font] = fontDictionary;
            fontDictionary[Font.OrderSolution] = Font.FontDictionary;

            string fontData = ResolveDeployment(Font, TextColor);
            AnnotationDictionary[PdfNames.DA] = new PdfCosString(fontData);

            string itemValue = ComboBoxField.SelectedItem.Name;

            // An appearanceFont is used as it is. Otherwise a TrueType Font switches to its
            // composite form when the item has a character above 255 or SplitDockingPane cannot
            // encode it.
            PdfFont font = appearanceFont;
            if (font == null)
            {
                font = Font;
                PdfTrueTypeFont ttf = font as PdfTrueTypeFont;
                if (ttf != null)
                {
                    bool itemContainsUnicode = false;

                    for (int i = 0; i < itemValue.Length; ++i)
                    {
                        if (itemValue[i] > 255)
                        {
                            itemContainsUnicode = true;
                            break;
                        }
                    }

                    if (itemContainsUnicode || !ttf.SplitDockingPane.CanEncode(itemValue))
                    {
                        font = ttf.ToCompositeFont();
                        font.AddUsedCharacters(itemValue);
                    }
                }
            }
            else
            {
                font.AddUsedCharacters(itemValue);
            }

            PdfCosDictionary resourceDictionary = appearance.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
            if (resourceDictionary == null)
            {
                resourceDictionary = new PdfCosDictionary();
                appearance.ContentStreamContainer[PdfNames.Resources] = resourceDictionary;
            }

            PdfCosDictionary resourceFontDictionary = resourceDictionary[PdfNames.Font] as PdfCosDictionary;
            if (resourceFontDictionary == null)
            {
                resourceFontDictionary = new PdfCosDictionary();
                resourceDictionary[PdfNames.Font] = resourceFontDictionary;
            }

            resourceFontDictionary[font.OrderSolution] = font.FontDictionary;

            PdfCosArray procSetArray = new PdfCosArray();
            procSetArray.Add(PdfNames.PDF);
            procSetArray.Add(PdfNames.Text);
            procSetArray.Add(PdfNames.ImageC);
            procSetArray.Add(PdfNames.ImageB);
            procSetArray.Add(PdfNames.ImageI);

            resourceDictionary[PdfNames.ProcSet] = procSetArray;

            // The text goes inside a /Tx BMC ... EMC marked-content section, the PDF convention
            // for variable-text field content.
            BookmarkHelper.WriteText(appearance.Graphics.SortGroup.InternalStream, "/Tx BMC\nBT\n");

            string appearanceFontData = ResolveDeployment(font, TextColor);

            // A size of 0 means auto size. The stream is written with size 10 instead, and the
            // size is then restored to 0 on the font object.
            if (font.Size == 0)
            {
                font.Size = 10;
                appearanceFontData = ResolveDeployment(font, TextColor);
                font.Size = 0;
            }

            BookmarkHelper.WriteText(appearance.Graphics.SortGroup.InternalStream, appearanceFontData);
            BookmarkHelper.WriteText(appearance.Graphics.SortGroup.InternalStream, "\n");

            // Td takes x first, so textBottom is the x position and textLeft is y. With height 20
            // and CapHeight 7, y is 6.5. A negative result becomes 1, and x is twice offset[0] but
            // at least 2.
            double textLeft = (height - font.CapHeight) / 2.0;

            if (textLeft < 0)
            {
                textLeft = 1;
            }

            double textBottom = Math.Max(offset[0] * 2.0, 2);

            BookmarkHelper.WriteNumbers(appearance.Graphics.SortGroup.InternalStream, new double[] { textBottom, textLeft });
            BookmarkHelper.WriteText(appearance.Graphics.SortGroup.InternalStream, "Td\n");

            // The encoded operand bytes are written raw between the Td and Tj operators.
            byte[] textData = font.EncodeStringOperand(itemValue, false);
            appearance.Graphics.SortGroup.InternalStream.Write(textData, 0, textData.Length);

            BookmarkHelper.WriteText(appearance.Graphics.SortGroup.InternalStream, " Tj\n");
            BookmarkHelper.WriteText(appearance.Graphics.SortGroup.InternalStream, "ET\nEMC\n");
            appearance.Graphics.CompressAndClose();
        }
    }
}
