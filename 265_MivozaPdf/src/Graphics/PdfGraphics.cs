// Missing from the shipped part: written for the build from its callers. Draws on a page, form
// or appearance: lines, rectangles, ellipses and paths with pens and brushes, images and form
// XObjects, text laid out in a box, transforms, clipping, opacity and marked content. It writes
// the content stream operators into SortGroup, whose coordinate system the container has set up
// with the origin at the top left and y growing downwards.
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.LogicalStructure;
using BookmarkHelper = Mivoza.Pdf.NETStandard.BookmarkHelper;

namespace Mivoza.Pdf.Graphics
{
    public partial class PdfGraphics
    {
        /// <summary>
        /// Length of the Bézier handles for a quarter ellipse as a fraction of the radius;
        /// DrawEllipse scales it by rx and ry.
        /// </summary>
        private const double Kappa = 0.5522847498;

        /// <summary>The page or form the graphics draws on.</summary>
        internal PdfContentStreamContainer graphicsContainer;

        /// <summary>
        /// Follows the q/Q nesting of the content. Save pushes a copy and restore takes it back, so
        /// settings written inside a q…Q block are forgotten after it.
        /// </summary>
        private PdfGraphicsState state = new PdfGraphicsState();
        private readonly Stack<PdfGraphicsState> savedStates = new Stack<PdfGraphicsState>();
        /// <summary>
        /// Number of BMC/BDC sequences open; EndMarkedContent never takes it below 0.
        /// </summary>
        private int markedContentDepth;
        /// <summary>
        /// MCIDs are handed out from 0 in order. ResetStates does not reset this counter, so ids
        /// keep rising.
        /// </summary>
        private int nextMarkedContentId;

        /// <summary>
        /// Each graphics starts with an empty content stream of its own.
        /// </summary>
        internal PdfGraphics(PdfContentStreamContainer container)
        {
            graphicsContainer = container;
            SortGroup = new PdfCosStream();
            SortGroup.InternalStream = new PdfBlockStream();
        }

        /// <summary>The content stream the operators are written to.</summary>
        internal PdfCosStream SortGroup { get; set; }

        internal PdfCosStream ContentStream => SortGroup;

        internal PdfContentStreamContainer DisconnectOutline => graphicsContainer;

        internal PdfContentStreamContainer Page => graphicsContainer;

        /// <summary>
        /// Recreates the block stream when InternalStream has been set to null, so every writer
        /// gets a stream.
        /// </summary>
        private Stream Output
        {
            get
            {
                if (SortGroup.InternalStream == null)
                    SortGroup.InternalStream = new PdfBlockStream();
                return SortGroup.InternalStream;
            }
        }

        /// <summary>
        /// Writes the operands first and the operator after them on its own line. The operator text
        /// may hold several operators, as in "W n".
        /// </summary>
        private void Op(string op, params double[] operands)
        {
            if (operands.Length > 0)
                BookmarkHelper.WriteNumbers(Output, operands);
            BookmarkHelper.WriteText(Output, op + "\n");
        }

        /// <summary>Resets the drawing (the page graphics starts a new content stream).</summary>
        internal virtual void ResetContent()
        {
        }

        public void SaveGraphicsState()
        {
            savedStates.Push(new PdfGraphicsState(state));
            Op("q");
        }

        /// <summary>
        /// A restore with nothing saved writes nothing, so Q never outnumbers q.
        /// </summary>
        public void RestoreGraphicsState()
        {
            if (savedStates.Count == 0)
                return;
            state = savedStates.Pop();
            Op("Q");
        }

        /// <summary>
        /// The transforms only write cm and do not touch state. The q/Q pair around them is what
        /// undoes them.
        /// </summary>
        public void TranslateTransform(double tx, double ty) => Op("cm", 1, 0, 0, 1, tx, ty);

        public void ScaleTransform(double sx, double sy) => Op("cm", sx, 0, 0, sy, 0, 0);

        /// <summary>
        /// Turns degrees into radians; 90 gives about 0 1 -1 0 0 0. In this y-down space that turns
        /// the x axis towards y, which is clockwise on the page.
        /// </summary>
        public void RotateTransform(double angle)
        {
            double r = angle * Math.PI / 180;
            double c = Math.Cos(r), s = Math.Sin(r);
            Op("cm", c, s, -s, c, 0, 0);
        }

        public void MultiplyTransform(double a, double b, double c, double d, double e, double f) => Op("cm", a, b, c, d, e, f);

        public void SetExtendedGraphicState(PdfExtendedGraphicState extendedGraphicState)
        {
            // Registers the state among the container's resources and writes the name the
            // container returns before gs.
            string name = graphicsContainer.AddGraphicsStateResource(extendedGraphicState);
            BookmarkHelper.WriteText(Output, name + " gs\n");
        }

        /// <summary>Intersects the clipping area with the rectangle.</summary>
        public void SetClip(PdfVisualRectangle rectangle)
        {
            // re followed by W n clips without painting. The clip lasts until the enclosing Q, so
            // wrap it in Save/Restore to limit it.
            Op("re", rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height);
            Op("W n");
        }

        public void SetClip(PdfPath path, PdfFillMode fillMode)
        {
            WritePath(path);
            Op(fillMode == PdfFillMode.EvenOdd ? "W* n" : "W n");
        }

        public void SetClip(PdfPath path)
        {
            WritePath(path);
            Op("W n");
        }

        public void DrawLine(PdfPen pen, double x1, double y1, double x2, double y2)
        {
            // Always ends with S; a null pen writes no settings, and the current stroke settings
            // apply.
            SetPen(pen);
            Op("m", x1, y1);
            Op("l", x2, y2);
            Op("S");
        }

        public void DrawLine(PdfPen pen, PdfPoint start, PdfPoint end) => DrawLine(pen, start.X, start.Y, end.X, end.Y);

        public void DrawRectangle(PdfPen pen, double x, double y, double width, double height) => DrawRectangle(pen, null, x, y, width, height, 0);

        public void DrawRectangle(PdfBrush brush, double x, double y, double width, double height) => DrawRectangle(null, brush, x, y, width, height, 0);

        public void DrawRectangle(PdfPen pen, PdfBrush brush, double x, double y, double width, double height) => DrawRectangle(pen, brush, x, y, width, height, 0);

        public void DrawRectangle(PdfPen pen, double x, double y, double width, double height, double orientation) => DrawRectangle(pen, null, x, y, width, height, orientation);

        /// <summary>A rectangle turned by the angle (degrees) around its top left corner.</summary>
        public void DrawRectangle(PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double orientation)
        {
            // With neither pen nor brush there is nothing to paint, so nothing is written.
            if (pen == null && brush == null)
                return;
            bool turned = orientation != 0;
            // Moves the origin to (x, y), turns, and draws from 0,0 inside a q/Q pair. The negated
            // angle makes a positive orientation turn the opposite way to RotateTransform.
            if (turned)
            {
                SaveGraphicsState();
                TranslateTransform(x, y);
                RotateTransform(-orientation);
                x = 0;
                y = 0;
            }
            SetPen(pen);
            SetBrush(brush);
            Op("re", x, y, width, height);
            Paint(pen, brush, false);
            if (turned)
                RestoreGraphicsState();
        }

        /// <summary>
        /// The path does the rounding; DrawPath skips drawing when both pen and brush are null.
        /// </summary>
        public void DrawRoundRectangle(PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double ellipseWidth, double ellipseHeight)
        {
            var path = new PdfPath();
            path.AddRoundRectangle(x, y, width, height, ellipseWidth, ellipseHeight);
            DrawPath(pen, brush, path);
        }

        public void DrawEllipse(PdfPen pen, double x, double y, double width, double height) => DrawEllipse(pen, null, x, y, width, height);

        public void DrawEllipse(PdfBrush brush, double x, double y, double width, double height) => DrawEllipse(null, brush, x, y, width, height);

        public void DrawEllipse(PdfPen pen, PdfBrush brush, double x, double y, double width, double height)
        {
            if (pen == null && brush == null)
                return;
            SetPen(pen);
            SetBrush(brush);
            // Draws four Bézier curves, one per quadrant, starting from the right-most point.
            // Example: the box 0, 0, 100, 50 gives centre 50,25, rx 50 and ry 25, and the path
            // starts with a move to 100,25.
            double rx = width / 2, ry = height / 2, cx = x + rx, cy = y + ry;
            double kx = rx * Kappa, ky = ry * Kappa;
            Op("m", cx + rx, cy);
            Op("c", cx + rx, cy + ky, cx + kx, cy + ry, cx, cy + ry);
            Op("c", cx - kx, cy + ry, cx - rx, cy + ky, cx - rx, cy);
            Op("c", cx - rx, cy - ky, cx - kx, cy - ry, cx, cy - ry);
            Op("c", cx + kx, cy - ry, cx + rx, cy - ky, cx + rx, cy);
            Op("h");
            Paint(pen, brush, false);
        }

        public void DrawPath(PdfPen pen, PdfPath path) => DrawPath(pen, null, path);

        public void DrawPath(PdfBrush brush, PdfPath path) => DrawPath(null, brush, path);

        public void DrawPath(PdfPen pen, PdfBrush brush, PdfPath path)
        {
            if (path == null || (pen == null && brush == null))
                return;
            SetPen(pen);
            SetBrush(brush);
            WritePath(path);
            Paint(pen, brush, false);
        }

        /// <summary>
        /// Rewinds the path's operator stream before copying all of it, so the same PdfPath can be
        /// drawn again.
        /// </summary>
        private void WritePath(PdfPath path)
        {
            PdfBlockStream operators = path.PathStream;
            operators.Position = 0;
            operators.CopyTo(Output);
        }

        /// <summary>
        /// Pen and brush together give B, a brush alone gives f, and otherwise S. evenOdd picks the
        /// starred forms; every call shown passes false.
        /// </summary>
        private void Paint(PdfPen pen, PdfBrush brush, bool evenOdd)
        {
            if (pen != null && brush != null)
                Op(evenOdd ? "B*" : "B");
            else if (brush != null)
                Op(evenOdd ? "f*" : "f");
            else
                Op("S");
        }

        private void SetPen(PdfPen pen)
        {
            // A null pen or brush writes nothing and leaves state unchanged.
            if (pen != null)
                state.WriteChangedSettings(Output, pen, graphicsContainer);
        }

        private void SetBrush(PdfBrush brush)
        {
            if (brush != null)
                state.WriteChangedSettings(Output, brush, graphicsContainer);
        }

        public PdfSize DrawImage(PdfImage image, double x, double y, double width, double height) => DrawImage(image, x, y, width, height, 0, PdfFlipDirection.NoFlip);

        public PdfSize DrawImage(PdfImage image, double x, double y, double width, double height, double rotation) => DrawImage(image, x, y, width, height, rotation, PdfFlipDirection.NoFlip);

        /// <summary>Draws the image in the box (turned by the angle around its top left corner) and returns the size used.</summary>
        public PdfSize DrawImage(PdfImage image, double x, double y, double width, double height, double rotation, PdfFlipDirection flip)
        {
            if (image == null)
                throw new ArgumentNullException(nameof(image));
            // A width or height of zero or less falls back to the image's logical size, and that
            // size is what the method returns.
            if (width <= 0)
                width = image.LogicalWidth;
            if (height <= 0)
                height = image.LogicalHeight;
            string name = graphicsContainer.AddXObjectResource(image.ImageStream);
            SaveGraphicsState();
            Op("cm", 1, 0, 0, 1, x, y);
            if (rotation != 0)
            {
                double r = -rotation * Math.PI / 180;
                Op("cm", Math.Cos(r), Math.Sin(r), -Math.Sin(r), Math.Cos(r), 0, 0);
            }
            // Maps the unit square onto the box. Example: width 100 and height 50 with no flip
            // give cm 100 0 0 -50 0 50, which sends image (0,0) to (0,50) and (1,1) to (100,0).
            double sx = width, sy = -height, tx = 0, ty = height;
            // A horizontal flip negates sx and shifts by the width so the picture stays inside the
            // box. A vertical flip drops the y inversion, which turns the picture upside down.
            if ((flip & PdfFlipDirection.HorizontalFlip) != 0)
            {
                sx = -width;
                tx = width;
            }
            if ((flip & PdfFlipDirection.VerticalFlip) != 0)
            {
                sy = height;
                ty = 0;
            }
            // The image space is the unit square with y up; in this y-down space it is flipped.
            Op("cm", sx, 0, 0, sy, tx, ty);
            BookmarkHelper.WriteText(Output, name + " Do\n");
            RestoreGraphicsState();
            return new PdfSize(width, height);
        }

        public void DrawFormXObject(PdfFormXObject form, double x, double y, double width, double height)
        {
            if (form == null)
                throw new ArgumentNullException(nameof(form));
            string name = graphicsContainer.AddXObjectResource(form.ContentStreamContainer);
            // Scales the form from its own size to the box; a zero form size keeps scale 1.
            // Example: a form 200 wide in a box 100 wide gives sx 0.5.
            double sx = form.Width > 0 ? width / form.Width : 1;
            double sy = form.Height > 0 ? height / form.Height : 1;
            SaveGraphicsState();
            // The form's content is y-up with its origin at the bottom left.
            Op("cm", sx, 0, 0, -sy, x, y + height);
            BookmarkHelper.WriteText(Output, name + " Do\n");
            RestoreGraphicsState();
        }

        public void DrawString(string text, PdfFont font, PdfBrush brush, double x, double y)
        {
            DrawString(text, new PdfStringAppearanceOptions(font, null, brush), new PdfStringLayoutOptions(x, y));
        }

        public void DrawString(string text, PdfFont font, PdfPen pen, PdfBrush brush, double x, double y)
        {
            DrawString(text, new PdfStringAppearanceOptions(font, pen, brush), new PdfStringLayoutOptions(x, y));
        }

        public void DrawString(string text, PdfStringAppearanceOptions appearance, PdfStringLayoutOptions layout, PdfStructureElement structureElement)
        {
            // A null element opens no structure sequence.
            BeginStructureElement(structureElement);
            DrawString(text, appearance, layout);
            EndStructureElement();
        }

        /// <summary>
        /// Draws the text at the anchor (or wrapped in the box when the layout has a width),
        /// aligned as the layout says.
        /// </summary>
        public void DrawString(string text, PdfStringAppearanceOptions appearance, PdfStringLayoutOptions layout)
        {
            // Null or empty text draws nothing and registers no font.
            if (string.IsNullOrEmpty(text))
                return;
            PdfFont font = appearance?.Font ?? throw new ArgumentException("A font is needed to draw text.");
            layout ??= new PdfStringLayoutOptions();
            var lines = new List<string>();
            // With a width the text engine wraps the text. Without one the text breaks only at
            // "\n" and "\r\n"; a lone "\r" stays inside its line.
            if (layout.Width > 0)
            {
                foreach (PdfTextLine line in PdfTextEngine.WrapString(text, font, layout.Width, layout.ForceLongWordsWrap))
                    lines.Add(line.Text);
            }
            else
            {
                lines.AddRange(text.Replace("\r\n", "\n").Split('\n'));
            }

            double lineHeight = font.LineHeight + layout.LineSpacingAdjustment;
            double ascent = font.Ascent;
            double blockHeight = lines.Count * lineHeight;
            double top = layout.Y;
            // With a box height, Middle and Bottom place the block inside the box. Without one, Y
            // is the block's middle or bottom. Example: Y 100, two lines of height 12 and Middle
            // with no height give top = 100 − 12 = 88.
            if (layout.Height > 0)
            {
                if (layout.VerticalAlign == PdfStringVerticalAlign.Middle)
                    top = layout.Y + (layout.Height - blockHeight) / 2;
                else if (layout.VerticalAlign == PdfStringVerticalAlign.Bottom)
                    top = layout.Y + layout.Height - blockHeight;
            }
            else if (layout.VerticalAlign == PdfStringVerticalAlign.Middle)
                top = layout.Y - blockHeight / 2;
            else if (layout.VerticalAlign == PdfStringVerticalAlign.Bottom)
                top = layout.Y - blockHeight;
            // With Baseline the anchor is the first line's baseline.
            double firstBaseline = layout.VerticalAlign == PdfStringVerticalAlign.Baseline ? layout.Y : top + ascent;

            // Registers the font resource and records the characters of the text with the font
            // before any text operator is written.
            string fontName = graphicsContainer.AddFontResource(font);
            font.AddUsedCharacters(text);
            SaveGraphicsState();
            if (layout.Rotation != 0)
            {
                double r = -layout.Rotation * Math.PI / 180;
                Op("cm", 1, 0, 0, 1, layout.X, layout.Y);
                Op("cm", Math.Cos(r), Math.Sin(r), -Math.Sin(r), Math.Cos(r), -layout.X, -layout.Y);
            }
            SetPen(appearance.Pen);
            SetBrush(appearance.Brush);
            Op("BT");
            BookmarkHelper.WriteText(Output, fontName + " ");
            Op("Tf", font.Size);
            // A brush without a colour paints nothing: with no pen the text is invisible (a hidden text layer).
            int mode = font.TextRenderingMode != PdfTextRenderingMode.Default ? (int)font.TextRenderingMode
                : appearance.Pen == null && appearance.Brush != null && appearance.Brush.Color == null ? 3
                : appearance.Pen != null && appearance.Brush != null ? 2 : appearance.Pen != null ? 1 : 0;
            // A rendering mode set on the font wins. Otherwise pen and brush give 2, a pen alone
            // gives 1, and all other cases give 0, apart from the invisible case above.
            Op("Tr", mode);
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i];
                double lineWidth = font.GetTextWidth(line);
                double x = layout.X;
                double boxWidth = layout.Width;
                if (layout.HorizontalAlign == PdfStringHorizontalAlign.Center)
                    x = boxWidth > 0 ? layout.X + (boxWidth - lineWidth) / 2 : layout.X - lineWidth / 2;
                else if (layout.HorizontalAlign == PdfStringHorizontalAlign.Right)
                    x = boxWidth > 0 ? layout.X + boxWidth - lineWidth : layout.X - lineWidth;
                // Each line sits one lineHeight below the one before it.
                double baseline = firstBaseline + i * lineHeight;
                // The text space is y-up, so the text matrix flips it back in this y-down space.
                Op("Tm", 1, 0, 0, -1, x, baseline);
                // The font supplies the operand bytes for the line, which are written unchanged
                // before Tj.
                byte[] operand = font.EncodeStringOperand(line, false);
                Output.Write(operand, 0, operand.Length);
                BookmarkHelper.WriteText(Output, " Tj\n");
            }
            Op("ET");
            RestoreGraphicsState();
        }

        /// <summary>
        /// Counts a sequence opened by BeginMarkedContent.
        /// </summary>
        internal void MarkedContentOpened() => markedContentDepth++;

        /// <summary>
        /// Writes no Q or EMC, and keeps both nextMarkedContentId and drawingState.
        /// </summary>
        internal void ResetStates(PdfGraphicsState current = null)
        {
            savedStates.Clear();
            state = current ?? new PdfGraphicsState();
            markedContentDepth = 0;
        }

        /// <summary>
        /// Counted like every other sequence, so EndMarkedContent closes it.
        /// </summary>
        public void BeginArtifactMarkedContent()
        {
            markedContentDepth++;
            BookmarkHelper.WriteText(Output, "/Artifact BMC\n");
        }

        public void EndMarkedContent()
        {
            // Surplus End calls are ignored.
            if (markedContentDepth == 0)
                return;
            markedContentDepth--;
            Op("EMC");
        }

        /// <summary>Tags the content that follows with the element (a marked-content id in the page's structure).</summary>
        public void BeginStructureElement(PdfStructureElement structureElement)
        {
            if (structureElement == null)
                return;
            // Each tagged element takes the next MCID and is mapped to it in the container before
            // BDC is written; the third element tagged gets MCID 2.
            int mcid = nextMarkedContentId++;
            graphicsContainer.MapMarkedContentIdentifierToStructureElement(mcid, structureElement);
            markedContentDepth++;
            BookmarkHelper.WriteText(Output, structureElement.Type + " <</MCID " + mcid + ">> BDC\n");
        }

        public void EndStructureElement() => EndMarkedContent();

        /// <summary>Ends drawing: open states are closed and the content is Flate-compressed.</summary>
        public void CompressAndClose()
        {
            // Closes the marked-content sequences first and the saved states after them, writing
            // each EMC and Q needed.
            while (markedContentDepth > 0)
                EndMarkedContent();
            while (savedStates.Count > 0)
                RestoreGraphicsState();
            // Compression is skipped when the stream already has a /Filter entry.
            if (SortGroup?.InternalStream != null && SortGroup[PdfNames.Filter] == null)
            {
                // Rewinds the stream so that SetStreamContent receives the whole content.
                SortGroup.InternalStream.Position = 0;
                SortGroup.SetStreamContent(SortGroup.InternalStream, PdfFilterType.FlateDecode);
            }
        }
    }
}
