/*
 * A WinForms SplitContainer that paints its own splitter bar, adding a grab-handle mark chosen by
 * SplitterStyle. Setters for the mark's size, colour, hatch and style store the value and call
 * Invalidate, so the next OnPaint uses it. OnPaint clears the splitter rectangle to the system
 * control colour and calls one of four drawing helpers. Each helper centres a thumbSize-long mark
 * on the splitter's midpoint along its length. SplitterWidth shadows the base property and keeps
 * its own copy, which OnVisibleChanged pushes back to the base, while mouse handlers show a split
 * cursor only over the bar.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;

namespace Pop3Connector.Forms.Controls
{
    public class GrabHandleSplitContainer : SplitContainer
    {
        #region Controls Properties / Attributes

        #region ThumbSize Property
        /// <summary>
        /// Length in pixels of the grab mark along the splitter. Each helper offsets the mark by
        /// half of it from the splitter's centre.
        /// </summary>
        protected int thumbSize = 24;
        public int ThumbSize
        {
            get { return thumbSize; }
            set { thumbSize = value;  Invalidate(); }
        }
        #endregion ThumbSize Property

        #region ThumbColor Property
        protected Color thumbColour = System.Drawing.SystemColors.ControlDark;
        public Color ThumbColour
        {
            get { return thumbColour; }
            set { thumbColour = value; Invalidate(); }
        }
        #endregion ThumbColor Property

        #region SplitterStyle Property
        /// <summary>
        /// None matches no case in OnPaint, so with it only the background fill is drawn.
        /// </summary>
        public enum SplitterStyles
        {
            None        = 0,
            Thumb       = 10,
            Box         = 20,
            HatchedBox  = 30,
            Bar         = 40,
            DoubleBar   = 50
        }
        protected SplitterStyles splitterStyle = SplitterStyles.Thumb;
        public SplitterStyles SplitterStyle
        {
            get { return splitterStyle; }
            set { splitterStyle = value; Invalidate(); }
        }
        #endregion SplitterStyle Property

        #region SplitterWidth Property
        /// <summary>
        /// Because the property is declared with new, code that sets SplitterWidth through a
        /// SplitContainer reference skips this setter and leaves _splitterWidth unchanged.
        /// </summary>
        protected int _splitterWidth = 4;
        public new int SplitterWidth
        {
            get { return _splitterWidth; }
            set { _splitterWidth = value; base.SplitterWidth = value; }
        }
        #endregion SplitterWidth Property

        #region ThumbHatchStyle Property
        protected HatchStyle hatchStyle = HatchStyle.DarkUpwardDiagonal;
        public HatchStyle ThumbHatchStyle
        {
            get { return hatchStyle; }
            set { hatchStyle = value; Invalidate(); }
        }
        #endregion ThumbHatchStyle Property

        #endregion Controls Properties / Attributes

        #region Controls Constructor and options

        public GrabHandleSplitContainer()
        {
            SetControlOptions();
        }

        /// <summary>
        /// UserPaint and AllPaintingInWmPaint send all painting through OnPaint. Opaque skips
        /// background erasing, which is why OnPaint fills the splitter itself. ResizeRedraw
        /// repaints on resize. Double buffering is added only outside terminal server sessions.
        /// </summary>
        protected void SetControlOptions()
        {
            ControlStyles style = ControlStyles.AllPaintingInWmPaint |
                ControlStyles.ResizeRedraw | ControlStyles.Opaque | ControlStyles.UserPaint;
            if (!SystemInformation.TerminalServerSession)
            {
                style |= ControlStyles.DoubleBuffer;
            }
            SetStyle(style, true);
            UpdateStyles();
        }

        #endregion Controls Constructor and options

        #region Draw splitter

        /// <summary>
        /// Draws 1-pixel lines every 2 pixels across the splitter's thickness, each thumbSize long.
        /// For a vertical splitter 200 high at Y 0 with thumbSize 24, the lines run from Y 88 to
        /// 112; a width of 4 gives lines at X+1 and X+3. The horizontal branch stops at Height-1,
        /// so a height of 4 gives only the line at Y+1.
        /// </summary>
        protected void DrawThumbSplitter(PaintEventArgs e)
        {
            try
            {
                Pen pen;
                using (pen = new Pen(thumbColour))
                {
                    if (Orientation == Orientation.Vertical)
                    {
                        Point point = new Point(SplitterRectangle.X, SplitterRectangle.Y + (SplitterRectangle.Height / 2) - (thumbSize / 2));
                        for (int i = 1; i <= SplitterRectangle.Width; i += 2)
                        {
                            e.Graphics.DrawLine(pen, new Point(point.X + i, point.Y), new Point(point.X + i, point.Y + thumbSize));
                        }
                    }
                    else
                    {
                        Point point = new Point(SplitterRectangle.X + (SplitterRectangle.Width / 2) - (thumbSize / 2), SplitterRectangle.Y);
                        for (int i = 1; i < (SplitterRectangle.Height) - 1; i += 2)
                        {
                            e.Graphics.DrawLine(pen, new Point(point.X, point.Y + i), new Point(point.X + thumbSize, point.Y + i));
                        }
                    }
                }
            }
            catch (Exception ex) 
            {
            }
          
        }

        /// <summary>
        /// Box uses a solid brush and HatchedBox uses a hatch of the thumb colour over BackColor.
        /// The fill is inset 2 pixels on each side of the thickness, so a splitter 8 wide gets a
        /// 4-pixel-wide, thumbSize-long box. The brush is disposed in finally whether or not
        /// filling succeeds.
        /// </summary>
        protected void DrawBoxSplitter(PaintEventArgs e)
        {
            Brush brush = null;
            try
            {
                Point point;
                if (splitterStyle == SplitterStyles.Box)
                {
                    brush = new SolidBrush(thumbColour);
                }
                else
                {
                    brush = new HatchBrush(hatchStyle, thumbColour, this.BackColor);
                }
                if (Orientation == Orientation.Vertical)
                {
                    point = new Point(SplitterRectangle.X, SplitterRectangle.Y + (SplitterRectangle.Height / 2) - (thumbSize / 2));
                    e.Graphics.FillRectangle(brush, point.X + 2, point.Y, SplitterRectangle.Width - 4, thumbSize);
                }
                else
                {
                    point = new Point(SplitterRectangle.X + (SplitterRectangle.Width / 2) - (thumbSize / 2), SplitterRectangle.Y);
                    e.Graphics.FillRectangle(brush, point.X, point.Y + 2, thumbSize, SplitterRectangle.Height - 4);
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (brush != null)
                    brush.Dispose();
            }
        }

        protected void DrawBarSplitter(PaintEventArgs e)
        {
            try
            {
                Point point;
                // Reads the shadowed SplitterWidth. An even width gives a 2-pixel bar and an odd
                // width gives 3: for 4, 4/2 is 2 and equals 2.0, so 2; for 5, 4/2 gives 2, which
                // differs from 2.5, so 3. Integer width/2 is 1 either way, so the bar starts 1
                // pixel before the centre.
                int width = (Convert.ToInt32(SplitterWidth / 2) == (SplitterWidth / 2.0)) ? 2 : 3;
                SolidBrush brush = new SolidBrush(thumbColour);
                try
                {
                    if (Orientation == Orientation.Vertical)
                    {
                        point = new Point(SplitterRectangle.X + (SplitterRectangle.Width / 2), SplitterRectangle.Y + (SplitterRectangle.Height / 2) - (thumbSize / 2));
                        e.Graphics.FillRectangle(brush, point.X - (width / 2), point.Y, width, thumbSize);
                    }
                    else
                    {
                        point = new Point(SplitterRectangle.X + (SplitterRectangle.Width / 2) - (thumbSize / 2), SplitterRectangle.Y + (SplitterRectangle.Height / 2));
                        e.Graphics.FillRectangle(brush, point.X, point.Y - (width / 2), thumbSize, width);
                    }
                }
                finally
                {
                    if (brush != null)
                        brush.Dispose();
                }

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Two 1-pixel lines, one pixel either side of the splitter's centre line, each thumbSize
        /// long.
        /// </summary>
        protected void DrawDoubleBarSplitter(PaintEventArgs e)
        {
            try
            {
                Pen pen;
                using (pen = new Pen(thumbColour))
                {
                    if (Orientation == Orientation.Vertical)
                    {
                        Point point = new Point(SplitterRectangle.X + (SplitterRectangle.Width / 2), SplitterRectangle.Y + (SplitterRectangle.Height / 2) - (thumbSize / 2));
                        e.Graphics.DrawLine(pen, new Point(point.X - 1, point.Y), new Point(point.X - 1, point.Y + thumbSize));
                        e.Graphics.DrawLine(pen, new Point(point.X + 1, point.Y), new Point(point.X + 1, point.Y + thumbSize));
                    }
                    else
                    {
                        Point point = new Point(SplitterRectangle.X + (SplitterRectangle.Width / 2) - (thumbSize / 2), SplitterRectangle.Y + (SplitterRectangle.Height / 2));
                        e.Graphics.DrawLine(pen, new Point(point.X, point.Y - 1), new Point(point.X + thumbSize, point.Y - 1));
                        e.Graphics.DrawLine(pen, new Point(point.X, point.Y + 1), new Point(point.X + thumbSize, point.Y + 1));
                    }
                }

            }
            catch (Exception ex)
            {
            }
        }

        #endregion Draw splitter

        #region Controls events

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                // When the clip covers only part of the splitter outside design mode, nothing is
                // drawn and the whole splitter rectangle is invalidated instead, so the next paint
                // draws it in one pass.
                if (e.ClipRectangle.IntersectsWith(SplitterRectangle))
                {
                    if (!e.ClipRectangle.Contains(SplitterRectangle) && !DesignMode)
                    {
                        // Redraw to prevent artefacts when docking changes in PropertyGrid
                        Invalidate(SplitterRectangle);
                    }
                    else
                    {
                        // The base colour has to be filled here because the Opaque style means no
                        // background was painted.
                        using (SolidBrush brush = new SolidBrush(SystemColors.Control))
                            e.Graphics.FillRectangle(brush, SplitterRectangle);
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
                            case SplitterStyles.HatchedBox:
                                DrawBoxSplitter(e);
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The cursor is changed only when it is the default or already a split cursor, so a
        /// different cursor set elsewhere survives over the bar. Leaving the bar or being disabled
        /// sets Cursor to null, which clears the control's own cursor.
        /// </summary>
        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (Enabled && SplitterRectangle.Contains(e.Location))
            {
                if (Cursor == DefaultCursor || Cursor == Cursors.VSplit || Cursor == Cursors.HSplit)
                {
                    if (Orientation == Orientation.Vertical) Cursor = Cursors.VSplit; else Cursor = Cursors.HSplit;
                }
            }
            else Cursor = null;
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
            Cursor = null;
        }

        /// <summary>
        /// Reapplies the stored width to the base control whenever visibility changes and the two
        /// values differ.
        /// </summary>
        protected override void OnVisibleChanged(System.EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (base.SplitterWidth != _splitterWidth)
                base.SplitterWidth = _splitterWidth;
        }

        #endregion Controls events
    }
}
