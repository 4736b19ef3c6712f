/*
 * Draws a list box widget's normal appearance from its field's items and selection. The stream is
 * clipped to the area inside the border insets, selected rows get a filled background, and the
 * visible item names are written one per line. When there are more items than rows, the visible
 * window shifts so that a selected index past the first page becomes the last row shown. The font
 * is also registered in DR and in the appearance resources, and the DA string is written from the
 * widget's Font and TextColor.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NETStandard;
using System;

namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// Represents a list box widget.
    /// </summary>
    public partial class PdfListBoxWidget : PdfFieldWidget
    {
        /// <summary>
        /// Creates a new instance of the PdfListBoxWidget.
        /// </summary>
        public PdfListBoxWidget()
            : base()
        {
        }

        internal PdfListBoxWidget(PdfCosDictionary cosDictionary)
            : base(cosDictionary)
        {
        }

        internal PdfListBoxField ListBoxField
        {
            get
            {
                // Null when the owning field is not a list box field; UpdateAppearance
                // dereferences it without a check.
                return this.Field as PdfListBoxField;
            }
        }

        // This method builds the appearance stream for the field.
        internal override void UpdateAppearance()
        {
            if (this.DisableComponent.ExtractProcess)
            {
                return;
            }

            PdfStandardRectangle rect = this.DisableComponent;
            int rotation = this.Rotation;
            double width = rect.Width;
            double height = rect.Height;
            // For a quarter-turn rotation the box is drawn in rotated space, so width and height
            // swap: a 100 x 40 rectangle at 90 degrees gives a 40 x 100 appearance.
            if (rotation == 90 || rotation == 270 || rotation == -90 || rotation == -270)
            {
                double tmp = width;
                width = height;
                height = tmp;
            }

            Annotations.PdfAnnotationAppearance appearance = new Annotations.PdfAnnotationAppearance(width, height);
            this.NormalAppearance = appearance;
            this.NormalAppearance.Graphics.ResetContent();

            PdfCosArray matrix = this.DisposeActivity();
            appearance.ContentStreamContainer[PdfNames.Matrix] = matrix;

            this.PublishAction(appearance);

            // The bounds are used as left, bottom, right and top insets, and the clip path is the
            // box minus those insets.
            double[] bounds = this.DeployRegistry(appearance, false);
            DialogStream.Rectangle(appearance.Graphics.SortGroup.InternalStream, bounds[0], bounds[1], width - bounds[0] - bounds[2], height - bounds[1] - bounds[3], 0);

            DialogStream.ClipNonZero(appearance.Graphics.SortGroup.InternalStream);

            // Without a font only the clip path is written; no selection or text is drawn.
            if (this.Font == null)
            {
                return;
            }

            PdfCosDictionary dictionary = this.AnnotationDictionary[PdfNames.DR] as PdfCosDictionary;
            if (dictionary == null)
            {
                dictionary = new PdfCosDictionary();
                this.AnnotationDictionary[PdfNames.DR] = dictionary;
            }

            PdfCosDictionary fontDictionary = new PdfCosDictionary();
            // DR receives a new font dictionary holding only this font, which replaces any earlier
            // font entries there, while the appearance's own Resources font dictionary is reused
            // and extended.
            dictionary[PdfNames.Font] = fontDictionary;
            fontDictionary[Font.OrderSolution] = Font.FontDictionary;

            string daValue = this.ResolveDeployment(this.Font, this.TextColor);

            this.AnnotationDictionary[PdfNames.DA] = new PdfCosString(daValue);

            // Resources dictionary.
            PdfCosDictionary resources = appearance.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
            if (resources == null)
            {
                resources = new PdfCosDictionary();
                appearance.ContentStreamContainer[PdfNames.Resources] = resources;
            }

            PdfCosDictionary appereanceDictionary = resources[PdfNames.Font] as PdfCosDictionary;
            if (appereanceDictionary == null)
            {
                appereanceDictionary = new PdfCosDictionary();
                resources[PdfNames.Font] = appereanceDictionary;
            }
            appereanceDictionary[Font.OrderSolution] = Font.FontDictionary;

            PdfCosArray procSet = new PdfCosArray();
            procSet.Add(PdfNames.PDF);
            procSet.Add(PdfNames.Text);
            procSet.Add(PdfNames.ImageC);
            procSet.Add(PdfNames.ImageB);
            procSet.Add(PdfNames.ImageI);
            resources[PdfNames.ProcSet] = procSet;

            // Write field content.
            double lineHeight = 1.2f;

            // With a 10 pt font the row step is 12 units.
            double lineStep = Font.Size * lineHeight;

            // This is the baseline of the first row, one font size below the top inset; if the box
            // is shorter than that, it is clamped to 1.
            double startedLine = height - bounds[3] - Font.Size;
            if (startedLine < 0)
            {
                startedLine = 1;
            }

            // Counts the whole rows that fit in the inner height, truncated: height 50 with bottom
            // and top insets of 1 and a step of 12 gives 48 / 12 = 4 rows.
            int totalLinesCount = (int)((height - bounds[1] - bounds[3]) / lineStep);

            int startItemIndex = 0;
            int endItemIndex = this.ListBoxField.Items.Count - 1;
            // Picks the scroll window. With 4 rows, 8 items and SelectedIndex 6, items 3 to 6 are
            // shown; with SelectedIndex 2 or no selection, items 0 to 3 are shown. If no row fits,
            // endItemIndex ends below startItemIndex and the text loop writes nothing.
            if (totalLinesCount < this.ListBoxField.Items.Count)
            {
                if (this.ListBoxField.SelectedIndex != -1)
                {
                    if (this.ListBoxField.SelectedIndex >= totalLinesCount)
                    {
                        endItemIndex = this.ListBoxField.SelectedIndex;
                        startItemIndex = endItemIndex - totalLinesCount + 1;
                    }
                    else
                    {
                        endItemIndex = totalLinesCount - 1;
                    }
                }
                else
                {
                    endItemIndex = totalLinesCount - 1;
                }
            }

            // Begin MC.
            BookmarkHelper.WriteText(appearance.Graphics.SortGroup.InternalStream, "/Tx BMC\n");

            // Draw selected items background.
            int[] selected = this.ListBoxField.SelectedIndexes;
            // A single-select field may have only SelectedIndex set, so that index stands in for
            // the array.
            if (selected == null)
            {
                if (this.ListBoxField.SelectedIndex != -1)
                {
                    selected = new int[1] { this.ListBoxField.SelectedIndex };
                }
            }
            if (selected != null)
            {
                for (int i = 0; i < selected.Length; i++)
                {
                    int itemOrder = selected[i] - startItemIndex;
                    // Gives the bottom of the row rectangle, counted down from the top of the
                    // visible window. Height 50, top inset 1, step 12 and the first visible row
                    // give 50 - 2 - 12 = 36. Selected rows before startItemIndex or past the
                    // window fall above or below the visible rows.
                    double itemOffset = height - bounds[3] * 2 - lineStep - itemOrder * lineStep;
                    PdfBrush itemBrush = new PdfBrush(new PdfRgbColor(0, 0, 224));
                    // Highlights are drawn before the text object so the item names paint over
                    // them.
                    appearance.Graphics.DrawRectangle(itemBrush, 0, itemOffset, width, lineStep);
                }
            }

            // Begin text.
            BookmarkHelper.WriteText(appearance.Graphics.SortGroup.InternalStream, "BT\n");

            // Set text color.
            string foreColorOperator = this.ResolveDeployment(Font, this.TextColor);
            // This is the same operator string stored as DA above, written inside the text object
            // before the first line.
            BookmarkHelper.WriteText(appearance.Graphics.SortGroup.InternalStream, foreColorOperator);

            BookmarkHelper.WriteText(appearance.Graphics.SortGroup.InternalStream, "\n");

            // Write text.
            double fontVerOffset = startedLine;
            // The first line is indented by twice the left inset, with a minimum of 2 units.
            double fontHorOffset = Math.Max(bounds[0] * 2, 2);

            for (int i = startItemIndex; i <= endItemIndex; i++)
            {
                // Td moves relative to the previous line start, so the first call places the first
                // baseline and later calls only step down one row with no horizontal move.
                BookmarkHelper.WriteNumbers(appearance.Graphics.SortGroup.InternalStream, new double[] { fontHorOffset, fontVerOffset });
                BookmarkHelper.WriteText(appearance.Graphics.SortGroup.InternalStream, "Td\n");
                // Write string command.
                byte[] line = this.Font.EncodeStringOperand(ListBoxField.Items[i].Name, false);
                appearance.Graphics.SortGroup.InternalStream.Write(line, 0, line.Length);
                BookmarkHelper.WriteText(appearance.Graphics.SortGroup.InternalStream, " Tj\n");
                fontHorOffset = 0;
                fontVerOffset = -Font.Size * lineHeight;
            }

            // End text and MC.
            BookmarkHelper.WriteText(appearance.Graphics.SortGroup.InternalStream, "ET\nEMC\n");

            // Finishes the content only after the text object and the Tx marked-content sequence
            // are closed.
            appearance.Graphics.CompressAndClose();
        }
    }
}
