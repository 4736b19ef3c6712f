/*
 * A SplitContainer that paints its own splitter with one of several grab-handle styles. OnPaint
 * runs only when the clip area touches the splitter: it fills the splitter with the system control
 * colour, then picks one draw method by splitterStyle. Each draw method centres a handle thumbSize
 * pixels long along the splitter. The setters for size, colour, style and hatch call Invalidate so
 * changes repaint. The splitter width is also kept in a field and written back to the base
 * whenever visibility changes, while mouse handlers show a split cursor over the splitter.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ImapConnector.Forms.Controls
{
    /// <summary>
    /// SplitContainer with added Grab Handle.
    /// </summary>
    public class GrabHandleSplitContainer : SplitContainer
    {
        /// <summary>
        /// Specifies how the splitter should be drawn.
        /// </summary>
        public enum SplitterStyles
        {
            /// <summary>
            /// None matches no case in OnPaint's switch, so the splitter gets only the plain
            /// background fill.
            /// </summary>
            None = 0,
            Thumb = 10,
            Box = 20,
            HatchedBox = 30,
            Bar = 40,
            DoubleBar = 50
        }

        /// <summary>
        /// Length in pixels of the handle along the splitter; every draw method centres it by
        /// subtracting thumbSize / 2 from the splitter's midpoint.
        /// </summary>
        protected int thumbSize = 24;
        /// <summary>
        /// Held apart from the base value so OnVisibleChanged can restore it, and so
        /// DrawBarSplitter reads this value through the new SplitterWidth property.
        /// </summary>
        protected int _splitterWidth = 4;
        protected Color thumbColour = SystemColors.ControlDark;
        protected SplitterStyles splitterStyle = SplitterStyles.Thumb;
        protected HatchStyle hatchStyle = HatchStyle.DarkUpwardDiagonal;

        /// <summary>
        /// The size of the visual grab handle.
        /// By default this is 24 pixels.
        /// </summary>
        public int ThumbSize
        {
            get { return thumbSize; }
            set { thumbSize = value; Invalidate(); }
        }

        /// <summary>
        /// The color used to draw the visual grab handle.
        /// By default this is SystemColors.ControlDark.
        /// </summary>
        public Color ThumbColour
        {
            get { return thumbColour; }
            set { thumbColour = value; Invalidate(); }
        }

        /// <summary>
        /// The style with which to draw the splitter.
        /// By default this is set to SplitterStyles.Thumb.
        /// </summary>
        public SplitterStyles SplitterStyle
        {
            get { return splitterStyle; }
            set { splitterStyle = value; Invalidate(); }
        }

        /// <summary>
        /// Overrides the built in Splitter.SplitterWidth property.
        /// By default this is set to 4 pixels.
        /// </summary>
        public new int SplitterWidth
        {
            get { return _splitterWidth; }
            // Writes both the field and the base property, so the layout width and the stored copy
            // agree until something else changes the base.
            set { _splitterWidth = value; base.SplitterWidth = value; }
        }

        /// <summary>
        /// The Hatch style to draw the Splitter if HatchedBox
        /// is the SplitterStyle being used.
        /// </summary>
        public HatchStyle ThumbHatchStyle
        {
            get { return hatchStyle; }
            set { hatchStyle = value; Invalidate(); }
        }

        public GrabHandleSplitContainer()
            : base()
        {
            // Styles are set at construction so every paint goes through the overridden OnPaint.
            SetControlOptions();
        }

        protected void SetControlOptions()
        {
            // UserPaint with AllPaintingInWmPaint routes drawing to OnPaint, Opaque stops the
            // background from being painted first, and ResizeRedraw repaints the whole control on
            // resize.
            ControlStyles cs = ControlStyles.AllPaintingInWmPaint 
                | ControlStyles.UserPaint 
                | ControlStyles.Opaque 
                | ControlStyles.ResizeRedraw;
            // Double buffering is added only outside terminal server sessions.
            if (!SystemInformation.TerminalServerSession) 
                cs = cs | ControlStyles.DoubleBuffer;
            SetStyle(cs, true);
            // Applies the styles just set to the existing window.
            UpdateStyles();
        }

        /// <summary>
        /// Draws the 3 dot grab handle.
        /// </summary>
        protected void DrawThumbSplitter(PaintEventArgs e)
        {
            // Any exception while drawing is caught and discarded, so a failed handle draw leaves
            // the background fill in place.
            try
            {
                using (Pen dotPen = new Pen(this.thumbColour))
                {
                    Point dotStart;
                    // Example: a vertical splitter at X=100, Y=0, Width=4, Height=300 with
                    // thumbSize 24 gives dotStart.Y = 0 + 150 - 12 = 138.
                    if (Orientation == Orientation.Vertical)
                    {
                        // Vertical Split
                        dotStart = new Point(
                            SplitterRectangle.X,
                            SplitterRectangle.Y + (SplitterRectangle.Height / 2) - ((thumbSize / 2)));
                        // Draws a line on every other column, offset by one: with Width 4, iX is 1
                        // and 3, giving vertical lines at x=101 and x=103, from y=138 to y=162.
                        for (int iX = 1; iX <= SplitterRectangle.Width; iX += 2)
                            e.Graphics.DrawLine(dotPen,
                                new Point(dotStart.X + iX, dotStart.Y),
                                new Point(dotStart.X + iX, dotStart.Y + thumbSize));
                    }
                    else
                    {
                        // Horizontal Split
                        dotStart = new Point(
                            SplitterRectangle.X + (SplitterRectangle.Width / 2) - ((thumbSize / 2)),
                            SplitterRectangle.Y);
                        // Same stripes across rows, but the bound is Height - 1, so with Height 4
                        // only iY=1 passes and one horizontal line is drawn.
                        for (int iY = 1; iY < SplitterRectangle.Height - 1; iY += 2)
                            e.Graphics.DrawLine(dotPen,
                                new Point(dotStart.X, dotStart.Y + iY),
                                new Point(dotStart.X + thumbSize, dotStart.Y + iY));
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Draws a block grab handle box.
        /// </summary>
        protected void DrawBoxSplitter(PaintEventArgs e)
        {
            // Declared outside the try so the finally block can dispose whichever brush type was
            // created.
            Brush fillBrush = null;

            try
            {
                // Box gets a solid fill; the only other caller is HatchedBox, which gets the hatch
                // pattern in thumbColour over the control's BackColor.
                if (splitterStyle == SplitterStyles.Box)
                    fillBrush = new SolidBrush(thumbColour);
                else fillBrush = new HatchBrush(hatchStyle, thumbColour, BackColor);

                Point boxStart;
                if (Orientation == Orientation.Vertical)
                {
                    // Vertical Split

                    boxStart = new Point(
                        SplitterRectangle.X,
                        SplitterRectangle.Y + (SplitterRectangle.Height / 2) - ((thumbSize / 2)));
                    // Inset two pixels on each side across the splitter: with an 8-pixel-wide
                    // splitter at X=100 the box covers x=102 to 105.
                    e.Graphics.FillRectangle(fillBrush, boxStart.X + 2, boxStart.Y, SplitterRectangle.Width - 4, thumbSize);
                }
                else
                {
                    // Horizontal Split

                    boxStart = new Point(
                        SplitterRectangle.X + (SplitterRectangle.Width / 2) - ((thumbSize / 2)),
                        SplitterRectangle.Y);
                    e.Graphics.FillRectangle(fillBrush, boxStart.X, boxStart.Y + 2, thumbSize, SplitterRectangle.Height - 4);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // The brush is not in a using block, so it is released here even when drawing
                // throws.
                if (fillBrush != null)
                    fillBrush.Dispose();
            }
        }

        /// <summary>
        /// Draws a single bar grab handle.
        /// </summary>
        protected void DrawBarSplitter(PaintEventArgs e)
        {
            try
            {
                Point barStart;
                // Pen width is 2 for an even SplitterWidth and 3 for an odd one: 4 gives 2 == 2.0,
                // so 2; 5 gives 2 against 2.5, so 3.
                int penWidth = Convert.ToInt32(SplitterWidth / 2) == (SplitterWidth / 2.0) ? 2 : 3;
                using (SolidBrush barBrush = new SolidBrush(this.ThumbColour))
                {
                    if (Orientation == Orientation.Vertical)
                    {
                        // Vertical Split
                        barStart = new Point(
                            SplitterRectangle.X + (SplitterRectangle.Width / 2),
                            SplitterRectangle.Y + (SplitterRectangle.Height / 2) - ((thumbSize / 2)));
                        // Centres the bar on the splitter: a 4-wide splitter at X=100 has centre
                        // 102, and penWidth 2 starts the fill at 101, covering 101 and 102.
                        e.Graphics.FillRectangle(barBrush, barStart.X - (penWidth / 2), barStart.Y, penWidth, thumbSize);
                    }
                    else
                    {
                        // Horizontal Split
                        barStart = new Point(
                            SplitterRectangle.X + (SplitterRectangle.Width / 2) - ((thumbSize / 2)),
                            SplitterRectangle.Y + (SplitterRectangle.Height / 2));
                        e.Graphics.FillRectangle(barBrush, barStart.X, barStart.Y - (penWidth / 2), thumbSize, penWidth);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Draws a double bar grab handle.
        /// </summary>
        protected void DrawDoubleBarSplitter(PaintEventArgs e)
        {
            try
            {
                // The Pen has its default width of 1, so each bar is a single-pixel line.
                using (Pen barPen = new Pen(this.ThumbColour))
                {
                    Point barStart;
                    if (Orientation == Orientation.Vertical)
                    {
                        // Vertical Split
                        barStart = new Point(
                            SplitterRectangle.X + (SplitterRectangle.Width / 2),
                            SplitterRectangle.Y + (SplitterRectangle.Height / 2) - ((thumbSize / 2)));
                        // The two lines sit one pixel either side of the centre, leaving the
                        // centre pixel between them unpainted.
                        e.Graphics.DrawLine(barPen,
                            new Point(barStart.X - 1, barStart.Y),
                            new Point(barStart.X - 1, barStart.Y + thumbSize));
                        e.Graphics.DrawLine(barPen,
                            new Point(barStart.X + 1, barStart.Y),
                            new Point(barStart.X + 1, barStart.Y + thumbSize));
                    }
                    else
                    {
                        // Horizontal Split
                        barStart = new Point(
                            SplitterRectangle.X + (SplitterRectangle.Width / 2) - ((thumbSize / 2)),
                            SplitterRectangle.Y + (SplitterRectangle.Height / 2));
                        e.Graphics.DrawLine(barPen,
                            new Point(barStart.X, barStart.Y - 1),
                            new Point(barStart.X + thumbSize, barStart.Y - 1));
                        e.Graphics.DrawLine(barPen,
                            new Point(barStart.X, barStart.Y + 1),
                            new Point(barStart.X + thumbSize, barStart.Y + 1));
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                // Only the splitter strip is drawn here; a paint whose clip misses it does
                // nothing.
                if (e.ClipRectangle.IntersectsWith(SplitterRectangle))
                {
                    // Optimisation test
                    if (!e.ClipRectangle.Contains(SplitterRectangle) && !DesignMode)
                    {
                        Invalidate(SplitterRectangle);
                        return;
                    }

                    // The fill uses SystemColors.Control, not BackColor, so the splitter
                    // background ignores the control's BackColor even though the hatched box uses
                    // it.
                    using (SolidBrush backgroundBrush = new SolidBrush(SystemColors.Control))
                    {
                        e.Graphics.FillRectangle(backgroundBrush, SplitterRectangle);
                    }

                    // Box and HatchedBox share one method, which chooses its brush by checking
                    // splitterStyle again.
                    switch (splitterStyle)
                    {
                        case SplitterStyles.Thumb:
                            DrawThumbSplitter(e);
                            break;
                        case SplitterStyles.DoubleBar:
                            DrawDoubleBarSplitter(e);
                            break;
                        case SplitterStyles.Bar:
                            DrawBarSplitter(e);
                            break;
                        case SplitterStyles.Box:
                        case SplitterStyles.HatchedBox:
                            DrawBoxSplitter(e);
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (Enabled && SplitterRectangle.Contains(e.Location))
            {
                // The cursor is switched only when it is the default or already a split cursor, so
                // a different cursor assigned by the caller is kept while over the splitter.
                if ((Cursor == DefaultCursor || Cursor == Cursors.VSplit || Cursor == Cursors.HSplit))
                {
                    if (Orientation == Orientation.Vertical)
                        Cursor = Cursors.VSplit;
                    else Cursor = Cursors.HSplit;
                }
            }
            else
            {
                // Outside the splitter, or when the control is disabled, the Cursor property is
                // cleared whatever was assigned to it.
                Cursor = null;
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Clears the cursor on leaving, since no further OnMouseMove arrives to reset it.
            Cursor = null;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Writes the stored width back to the base only when the two differ, so the width set
            // through SplitterWidth survives a visibility change.
            if (base.SplitterWidth != _splitterWidth)
                base.SplitterWidth = _splitterWidth;
        }
    }
}
