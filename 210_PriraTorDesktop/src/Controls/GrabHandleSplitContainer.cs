/*
 * Extends SplitContainer to paint its own splitter bar, with a grip centred on it in the style
 * chosen by SplitterStyle. OnPaint fills the splitter with the control colour and picks one of the
 * Draw methods by style; each draws a grip thumbSize pixels long along the bar in thumbColour. The
 * style, colour, size and hatch setters invalidate so a change shows at once. The mouse overrides
 * manage the split cursor, and the splitter width is kept in a field of its own that is pushed
 * back to the base when visibility changes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PriraTor.Desktop.Controls
{
    internal class GrabHandleSplitContainer : System.Windows.Forms.SplitContainer
    {
        #region -Protected Variables-

        /// <summary>
        /// Length in pixels of the grip along the splitter, centred on the splitter's midpoint.
        /// </summary>
        protected Int32 thumbSize = 24;
        /// <summary>
        /// Copy of the splitter width set through this class, reapplied to the base in
        /// OnVisibleChanged.
        /// </summary>
        protected Int32 _splitterWidth = 4;
        protected Color thumbColour = SystemColors.ControlDark;
        protected SplitterStyles splitterStyle = SplitterStyles.Thumb;
        protected HatchStyle hatchStyle = HatchStyle.DarkUpwardDiagonal;
        /// <summary>
        /// Set when OnPaint has turned a partial splitter repaint into a full one, so the next
        /// paint draws instead of invalidating again.
        /// </summary>
        private Boolean _lastPaintInvalidated;

        #endregion

        public GrabHandleSplitContainer()
        {
            SetControlOptions();
        }

        #region -Properties-

        #region ThumbSize
        public Int32 ThumbSize
        {
            get { return thumbSize; }
            set
            {
                thumbSize = value;
                Invalidate();
            }
        }
        #endregion

        #region ThumbColour
        public Color ThumbColour
        {
            get { return thumbColour; }
            set
            {
                thumbColour = value;
                Invalidate();
            }
        }
        #endregion

        #region SplitterStyle
        public SplitterStyles SplitterStyle
        {
            get { return splitterStyle; }
            set
            {
                splitterStyle = value;
                Invalidate();
            }
        }
        #endregion

        #region SplitterWidth
        /// <summary>
        /// Hides the base property: it stores the value and passes it on, so this class keeps the
        /// width it was given even if the base value changes.
        /// </summary>
        public Int32 SplitterWidth
        {
            get
            {
                return _splitterWidth;
            }
            set
            {
                _splitterWidth = value;
                base.SplitterWidth = value;
            }
        }
        #endregion

        #region ThumbHatchStyle
        public HatchStyle ThumbHatchStyle
        {
            get { return hatchStyle; }
            set
            {
                hatchStyle = value;
                Invalidate();
            }
        }
        #endregion

        #endregion

        #region -Protected Methods-

        #region SetControlOptions
        /// <summary>
        /// UserPaint, Opaque and AllPaintingInWmPaint make the control do all its painting in
        /// OnPaint without a separate background erase, and ResizeRedraw repaints on every resize.
        /// Double buffering is added only outside Terminal Services sessions, and UpdateStyles
        /// applies the new styles to the existing window.
        /// </summary>
        protected void SetControlOptions()
        {
            var newStyle = ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint;
            if (!SystemInformation.TerminalServerSession)
            {
                newStyle = newStyle | ControlStyles.DoubleBuffer;
            }
            SetStyle(newStyle, true);
            UpdateStyles();
        }
        #endregion

        #region DrawThumbSplitter
        /// <summary>
        /// Draws parallel one-pixel lines across the bar, one every second pixel, each thumbSize
        /// long. Example: a vertical splitter with Y 0, height 300 and a 24-pixel thumb starts the
        /// lines at 138 and ends them at 162; with width 4, the lines go at X+1 and X+3. Exceptions
        /// are swallowed, leaving only the background fill.
        /// </summary>
        protected void DrawThumbSplitter(PaintEventArgs e)
        {
            try
            {
                using (var pen = new Pen(thumbColour))
                {
                    Point pPosition;
                    var distance = 2;

                    if (Orientation == Orientation.Vertical)
                    {
                        pPosition = new Point(SplitterRectangle.X, SplitterRectangle.Y + SplitterRectangle.Height / 2 - thumbSize / 2);
                        for (var i = 1; i <= SplitterRectangle.Width; i += 2)
                        {
                            e.Graphics.DrawLine(pen, new Point(pPosition.X + i, pPosition.Y), new Point(pPosition.X + i, pPosition.Y + thumbSize));
                        }
                    }
                    else
                    {
                        pPosition = new Point(SplitterRectangle.X + SplitterRectangle.Width / 2 - thumbSize / 2, SplitterRectangle.Y);
                        // Here i stays below Height - 1, so a 6-pixel-high splitter gets lines at
                        // offsets 1 and 3.
                        for (var i = 1; i < SplitterRectangle.Height - distance + 1; i += 2)
                        {
                            e.Graphics.DrawLine(pen, new Point(pPosition.X, pPosition.Y + i), new Point(pPosition.X + thumbSize, pPosition.Y + i));
                        }
                    }
                }
            }
            catch (Exception) { }
        }
        #endregion

        #region DrawBoxSplitter
        /// <summary>
        /// Fills a thumbSize-long block inset 2 pixels from each side edge of the bar: solid for
        /// Box, otherwise a hatch of thumbColour over BackColor, which is how HatchedBox is drawn.
        /// Example: an 8-pixel-wide vertical splitter at X 100 gets a block starting at 102, 4
        /// pixels wide. The brush is disposed in finally whichever branch ran.
        /// </summary>
        protected void DrawBoxSplitter(PaintEventArgs e)
        {
            Brush br = null;
            try
            {
                if (splitterStyle == SplitterStyles.Box)
                {
                    br = new SolidBrush(thumbColour);
                }
                else
                {
                    br = new HatchBrush(hatchStyle, thumbColour, BackColor);
                }
                if (Orientation == Orientation.Vertical)
                {
                    var pPosition = new Point(SplitterRectangle.X, SplitterRectangle.Y + SplitterRectangle.Height / 2 - thumbSize / 2);
                    e.Graphics.FillRectangle(br, pPosition.X + 2, pPosition.Y, SplitterRectangle.Width - 4, thumbSize);
                }
                else
                {
                    var pPosition = new Point(SplitterRectangle.X + SplitterRectangle.Width / 2 - thumbSize / 2, SplitterRectangle.Y);
                    e.Graphics.FillRectangle(br, pPosition.X, pPosition.Y + 2, thumbSize, SplitterRectangle.Height - 4);
                }
            }
            catch (Exception) { }
            finally
            {
                if (br != null)
                {
                    br.Dispose();
                }
            }
        }
        #endregion

        #region DrawBarSplitter
        protected void DrawBarSplitter(PaintEventArgs e)
        {
            try
            {
                Point pPosition;
                // Picks a bar thickness with the same parity as the width so the bar sits centred;
                // SplitterWidth / 2 is integer division, so it equals the / 2.0 result only for
                // even widths. Width 4 gives 2 == 2.0 and thickness 2; width 5 gives 2 against 2.5
                // and thickness 3. SplitterWidth here is this class's property.
                var dWidth = Convert.ToInt32(SplitterWidth / 2) == SplitterWidth / 2.0 ? 2 : 3;

                var br = new SolidBrush(thumbColour);
                try
                {
                    if (Orientation == Orientation.Vertical)
                    {
                        // Example: width 5 at X 100 puts the centre at 102, and with dWidth 3 the
                        // bar covers 101 to 103.
                        pPosition = new Point(SplitterRectangle.X + SplitterRectangle.Width / 2, SplitterRectangle.Y + SplitterRectangle.Height / 2 - thumbSize / 2);
                        e.Graphics.FillRectangle(br, pPosition.X - dWidth / 2, pPosition.Y, dWidth, thumbSize);
                    }
                    else
                    {
                        pPosition = new Point(SplitterRectangle.X + SplitterRectangle.Width / 2 - thumbSize / 2, SplitterRectangle.Y + SplitterRectangle.Height / 2);
                        e.Graphics.FillRectangle(br, pPosition.X, pPosition.Y - dWidth / 2, thumbSize, dWidth);
                    }
                }
                finally
                {
                    if (br != null)
                    {
                        ((IDisposable)br).Dispose();
                    }
                }
            }
            catch (Exception) { }
        }
        #endregion

        #region DrawDualBarSplitter
        /// <summary>
        /// Draws two one-pixel lines, one pixel either side of the splitter's centre line, leaving
        /// a one-pixel gap of the background fill between them.
        /// </summary>
        protected void DrawDoubleBarSplitter(PaintEventArgs e)
        {
            try
            {
                using (var pen = new Pen(thumbColour))
                {
                    Point pPosition;

                    if (Orientation == Orientation.Vertical)
                    {
                        pPosition = new Point(SplitterRectangle.X + SplitterRectangle.Width / 2, SplitterRectangle.Y + SplitterRectangle.Height / 2 - thumbSize / 2);
                        e.Graphics.DrawLine(pen, new Point(pPosition.X - 1, pPosition.Y), new Point(pPosition.X - 1, pPosition.Y + thumbSize));
                        e.Graphics.DrawLine(pen, new Point(pPosition.X + 1, pPosition.Y), new Point(pPosition.X + 1, pPosition.Y + thumbSize));
                    }
                    else
                    {
                        pPosition = new Point(SplitterRectangle.X + SplitterRectangle.Width / 2 - thumbSize / 2, SplitterRectangle.Y + SplitterRectangle.Height / 2);
                        e.Graphics.DrawLine(pen, new Point(pPosition.X, pPosition.Y - 1), new Point(pPosition.X + thumbSize, pPosition.Y - 1));
                        e.Graphics.DrawLine(pen, new Point(pPosition.X, pPosition.Y + 1), new Point(pPosition.X + thumbSize, pPosition.Y + 1));
                    }
                }
            }
            catch (Exception) { }
        }
        #endregion

        #endregion

        #region -Events-

        #region OnPaint
        /// <summary>
        /// Paints only when the clip area touches the splitter, fills it with SystemColors.Control
        /// and then draws the grip for the current style; None has no case and gets the fill only.
        /// Exceptions are swallowed.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                if (e.ClipRectangle.IntersectsWith(SplitterRectangle))
                {
                    // The first partial repaint of the splitter is turned into a full repaint of the splitter area
                    if (!_lastPaintInvalidated)
                    {
                        // If the clip covers only part of the splitter outside the designer, the
                        // whole splitter is invalidated and this pass returns. The flag makes the
                        // next pass draw even if its clip is still partial, so this cannot repeat
                        // forever.
                        if (!e.ClipRectangle.Contains(SplitterRectangle) && !DesignMode)
                        {
                            Invalidate(SplitterRectangle);
                            _lastPaintInvalidated = true;
                            return;
                        }
                    }
                    _lastPaintInvalidated = false;
                    using (var fill_brush = new SolidBrush(SystemColors.Control))
                    {
                        e.Graphics.FillRectangle(fill_brush, SplitterRectangle);
                    }
                    switch (splitterStyle)
                    {
                        case SplitterStyles.Thumb:
                            DrawThumbSplitter(e);
                            break;
                        case SplitterStyles.Bar:
                            DrawBarSplitter(e);
                            break;
                        case SplitterStyles.DoubleBar:
                            DrawDoubleBarSplitter(e);
                            break;
                        case SplitterStyles.Box:
                            DrawBoxSplitter(e);
                            break;
                        case SplitterStyles.HatchedBox:
                            DrawBoxSplitter(e);
                            break;
                    }
                }
            }
            catch (Exception) { }
        }
        #endregion

        #region OnMouseMove
        /// <summary>
        /// Over the splitter, the cursor becomes VSplit for vertical orientation and HSplit
        /// otherwise, but only if it is still the default or already a split cursor, so a cursor
        /// set elsewhere is not overwritten. Off the splitter, or while disabled, the cursor is
        /// reset to null.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (Enabled)
            {
                if (SplitterRectangle.Contains(e.Location))
                {
                    if (Cursor == DefaultCursor || Cursor == Cursors.VSplit || Cursor == Cursors.HSplit)
                    {
                        if (Orientation == Orientation.Vertical)
                        {
                            Cursor = Cursors.VSplit;
                        }
                        else
                        {
                            Cursor = Cursors.HSplit;
                        }
                    }
                }
                else
                {
                    Cursor = null;
                }
            }
            else
            {
                Cursor = null;
            }
        }
        #endregion

        #region OnMouseLeave
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            Cursor = null;
        }
        #endregion

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Re-applying the stored width here keeps the designer in step with SplitterWidth changes
            if (base.SplitterWidth != _splitterWidth)
            {
                base.SplitterWidth = _splitterWidth;
            }
        }

        #endregion

        /// <summary>
        /// Selects the grip OnPaint draws; None draws only the background fill, and Box and
        /// HatchedBox share DrawBoxSplitter.
        /// </summary>
        internal enum SplitterStyles
        {
            None = 0,
            Thumb = 10,
            Box = 20,
            HatchedBox = 30,
            Bar = 40,
            DoubleBar = 50
        };

    }
}
