namespace PriraTor.Desktop.UI.WinForms.Controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

/// <summary>
/// Split container that owner-paints the splitter bar and draws a grab handle on it in one of the
/// SplitterStyles.
/// </summary>
internal class GrabHandleSplitContainer : SplitContainer
{
    /// <summary>
    ///     Splitter style
    /// </summary>
    internal enum SplitterStyles
    {
        /// <summary>
        ///     No grab handels on the splitter
        /// </summary>
        None = 0,

        /// <summary>
        ///     Render 'dots' style splitter
        /// </summary>
        Thumb = 10,

        /// <summary>
        ///     Render a 'solid colored box' style splitter
        /// </summary>
        Box = 20,

        /// <summary>
        ///     Render a 'solid colored box' style splitter using the selected HatchStyle
        /// </summary>
        HatchedBox = 30,

        /// <summary>
        ///     Render 'solid line' style splitter
        /// </summary>
        Bar = 40,

        /// <summary>
        ///     Render 'parrallel lines' style splitter
        /// </summary>
        DoubleBar = 50
    }

    protected int thumbSize = 24;
    /// <summary>
    /// Kept separately from base.SplitterWidth so OnVisibleChanged can reapply it if the base value
    /// drifts.
    /// </summary>
    protected int _splitterWidth = 4;
    protected Color thumbColour = SystemColors.ControlDark;
    protected SplitterStyles splitterStyle = SplitterStyles.Thumb;
    protected HatchStyle hatchStyle = HatchStyle.DarkUpwardDiagonal;

    /// <summary>
    /// Set when a partial repaint of the splitter was turned into a full one, so the next paint
    /// draws instead of invalidating again.
    /// </summary>
    bool _lastPaintInvalidated;

    /// <summary>
    ///     Initializes a new instance of the <see cref="GrabHandleSplitContainer" /> class.
    ///     Set control styles.
    /// </summary>
    public GrabHandleSplitContainer()
    {
        SetControlOptions();
    }

    /// <summary>
    ///     Specifies the length, in pixels, of the grab handle drawn on the splitter.
    /// </summary>
    /// <value>The thumb size.</value>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public int ThumbSize
    {
        get => thumbSize;
        set
        {
            thumbSize = value;
            Invalidate();
        }
    }

    /// <summary>
    ///     Specifies the Color of the 'thumb' if the <see cref="splitterStyle" /> is thumb.
    /// </summary>
    /// <value>The color of the thumb.</value>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public Color ThumbColour
    {
        get => thumbColour;
        set
        {
            thumbColour = value;
            Invalidate();
        }
    }

    /// <summary>
    ///     Specifies the style used to render the splitter.
    /// </summary>
    /// <value>The splitter style.</value>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public SplitterStyles SplitterStyle
    {
        get => splitterStyle;
        set
        {
            splitterStyle = value;
            Invalidate();
        }
    }

    /// <summary>
    ///     Specifies the width of the splitter.
    /// </summary>
    /// <value>The width of the splitter.</value>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public int SplitterWidth
    {
        get => _splitterWidth;
        set
        {
            _splitterWidth = value;
            // The base value sets the real layout; the field is what OnVisibleChanged restores.
            base.SplitterWidth = value;
        }
    }

    /// <summary>
    ///     Specifies the hatch style of the thumb if the style is set to 'hatchedbox'
    /// </summary>
    /// <value>The thumb hatch style.</value>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public HatchStyle ThumbHatchStyle
    {
        get => hatchStyle;
        set
        {
            hatchStyle = value;
            Invalidate();
        }
    }

    /// <summary>
    ///     Set the control's painting styles
    /// </summary>
    protected void SetControlOptions()
    {
        // Opaque plus AllPaintingInWmPaint means the control never erases its own background, so
        // OnPaint must fill the splitter itself. ResizeRedraw repaints the whole control on every
        // resize.
        var styles = ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint;

        // Double buffering is only turned on outside a remote session.
        if (SystemInformation.TerminalServerSession == false)
        {
            styles |= ControlStyles.DoubleBuffer;
        }

        SetStyle(styles, true);
        UpdateStyles();
    }

    /// <summary>
    ///     Draws a series of dots in the center of the splitter if the style is set to thumb.
    /// </summary>
    /// <param name="e">The <see cref="System.Windows.Forms.PaintEventArgs" /> instance containing the event data.</param>
    protected void DrawThumbSplitter(PaintEventArgs e)
    {
        try
        {
            using var myPen = new Pen(thumbColour);
            Point p;


            // Vertical orientation gives a tall splitter, so the handle is centred vertically and
            // spans thumbSize pixels top to bottom.
            if (Orientation == Orientation.Vertical)
            {
                p = new Point(
                    SplitterRectangle.X,
                    SplitterRectangle.Y + SplitterRectangle.Height / 2 - thumbSize / 2
                );


                // One line every second pixel across the splitter width; a 4 px splitter gets
                // lines at offsets 1 and 3.
                for (var n = 1; n <= SplitterRectangle.Width; n += 2)
                {
                    e.Graphics.DrawLine(myPen, new Point(p.X + n, p.Y), new Point(p.X + n, p.Y + thumbSize));
                }
            }
            else
            {
                p = new Point(
                    SplitterRectangle.X + SplitterRectangle.Width / 2 - thumbSize / 2,
                    SplitterRectangle.Y
                );


                // Here the loop stops one pixel short of the height, unlike the vertical branch.
                for (var n = 1; n < SplitterRectangle.Height - 1; n += 2)
                {
                    e.Graphics.DrawLine(myPen, new Point(p.X, p.Y + n), new Point(p.X + thumbSize, p.Y + n));
                }
            }
        }
        catch (Exception ex)
        {
        }
    }

    /// <summary>
    ///     Draws a box-like (dependent on the size of the splitter) in the center of the splitter
    ///     using the specified style.
    /// </summary>
    /// <param name="e">The <see cref="System.Windows.Forms.PaintEventArgs" /> instance containing the event data.</param>
    protected void DrawBoxSplitter(PaintEventArgs e)
    {
        Brush brush = null;


        try
        {
            if (splitterStyle == SplitterStyles.Box)
            {
                brush = new SolidBrush(thumbColour);
            }
            else
            {
                // Any style other than Box uses the hatch brush, with BackColor as the gap colour.
                brush = new HatchBrush(hatchStyle, thumbColour, BackColor);
            }

            Point p;


            if (Orientation == Orientation.Vertical)
            {
                p = new Point(
                    SplitterRectangle.X,
                    SplitterRectangle.Y + SplitterRectangle.Height / 2 - thumbSize / 2
                );

                // Inset by 2 px on each side, so a splitter 4 px wide or less gives a zero or
                // negative width and nothing shows.
                e.Graphics.FillRectangle(
                    brush,
                    p.X + 2,
                    p.Y,
                    SplitterRectangle.Width - 4,
                    thumbSize
                );
            }
            else
            {
                p = new Point(
                    SplitterRectangle.X + SplitterRectangle.Width / 2 - thumbSize / 2,
                    SplitterRectangle.Y
                );

                e.Graphics.FillRectangle(
                    brush,
                    p.X,
                    p.Y + 2,
                    thumbSize,
                    SplitterRectangle.Height - 4
                );
            }
        }
        catch (Exception ex)
        {
        }
        finally
        {
            brush?.Dispose();
        }
    }

    /// <summary>
    ///     Draws a bar-like (dependent on the size and location of the splitter) in the center of the splitter.
    /// </summary>
    /// <param name="e">The <see cref="System.Windows.Forms.PaintEventArgs" /> instance containing the event data.</param>
    protected void DrawBarSplitter(PaintEventArgs e)
    {
        try
        {
            // The bar is 2 px thick for an even splitter width and 3 px for an odd one, so it sits
            // centred; for example width 5 gives 3 px at offset -1.
            var optPixel = Convert.ToInt32(SplitterWidth / 2) == SplitterWidth / 2D ? 2 : 3;
            var brushOne = new SolidBrush(thumbColour);

            try
            {
                Point p;

                if (Orientation == Orientation.Vertical)
                {
                    p = new Point(
                        SplitterRectangle.X + SplitterRectangle.Width / 2,
                        SplitterRectangle.Y + SplitterRectangle.Height / 2 - thumbSize / 2
                    );

                    e.Graphics.FillRectangle(brushOne, p.X - optPixel / 2, p.Y, optPixel, thumbSize);
                }
                else
                {
                    p = new Point(
                        SplitterRectangle.X + SplitterRectangle.Width / 2 - thumbSize / 2,
                        SplitterRectangle.Y + SplitterRectangle.Height / 2
                    );

                    e.Graphics.FillRectangle(brushOne, p.X, p.Y - optPixel / 2, thumbSize, optPixel);
                }
            }
            finally
            {
                brushOne?.Dispose();
            }
        }
        catch (Exception ex)
        {
        }
    }

    /// <summary>
    ///     Draws a bar-like (dependent on the size and location of the splitter) in the center of the
    ///     splitter in a pair of parrallel lines
    /// </summary>
    /// <param name="e">The <see cref="System.Windows.Forms.PaintEventArgs" /> instance containing the event data.</param>
    protected void DrawDoubleBarSplitter(PaintEventArgs e)
    {
        try
        {
            using var myPen = new Pen(thumbColour);
            Point p;

            if (Orientation == Orientation.Vertical)
            {
                p = new Point(
                    SplitterRectangle.X + SplitterRectangle.Width / 2,
                    SplitterRectangle.Y + SplitterRectangle.Height / 2 - thumbSize / 2
                );

                e.Graphics.DrawLine(myPen, new Point(p.X - 1, p.Y), new Point(p.X - 1, p.Y + thumbSize));
                e.Graphics.DrawLine(myPen, new Point(p.X + 1, p.Y), new Point(p.X + 1, p.Y + thumbSize));
            }
            else
            {
                p = new Point(
                    SplitterRectangle.X + SplitterRectangle.Width / 2 - thumbSize / 2,
                    SplitterRectangle.Y + SplitterRectangle.Height / 2
                );

                e.Graphics.DrawLine(myPen, new Point(p.X, p.Y - 1), new Point(p.X + thumbSize, p.Y - 1));
                e.Graphics.DrawLine(myPen, new Point(p.X, p.Y + 1), new Point(p.X + thumbSize, p.Y + 1));
            }
        }
        catch (Exception ex)
        {
        }
    }

    /// <summary>
    ///     OnPaint event: paints the splitter and grabs
    /// </summary>
    /// <param name="e">The <see cref="System.Windows.Forms.PaintEventArgs" /> instance containing the event data.</param>
    protected override void OnPaint(PaintEventArgs e)
    {
        try
        {
            // Paints that do not touch the splitter draw nothing; the panels paint themselves.
            if (!e.ClipRectangle.IntersectsWith(SplitterRectangle))
            {
            }
            else
            {
                if (_lastPaintInvalidated == false)
                {
                    // A clip covering only part of the splitter would leave a partly drawn handle.
                    // The whole splitter is invalidated once and this paint is dropped. The flag
                    // stops this from repeating forever when the next clip is still partial. In
                    // the designer it always draws.
                    if (e.ClipRectangle.Contains(SplitterRectangle) == false && DesignMode == false)
                    {
                        Invalidate(SplitterRectangle);
                        _lastPaintInvalidated = true;

                        return; // <=============== ***** NOTE ***** FORCED OUT
                    }
                }

                _lastPaintInvalidated = false;

                // Needed because the Opaque style skips background erasing.
                using var brushOne = new SolidBrush(SystemColors.Control);
                e.Graphics.FillRectangle(brushOne, SplitterRectangle);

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


                    // HatchedBox shares the box drawing; DrawBoxSplitter picks the hatch brush for
                    // any style but Box.
                    case SplitterStyles.HatchedBox:

                        DrawBoxSplitter(e);

                        break;
                }
            }
        }
        catch (Exception ex)
        {
        }
    }

    /// <summary>
    ///     OnMouseMove event: changes the cursor icons if <c>e.Location</c>
    ///     is over the splitter or not
    /// </summary>
    /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);


        if (Enabled)
        {
            if (SplitterRectangle.Contains(e.Location))
            {
                // The cursor is only replaced when it is the default or a split cursor, so a
                // cursor set by the caller is left as it is.
                if (Cursor == DefaultCursor ||
                    Cursor == Cursors.VSplit ||
                    Cursor == Cursors.HSplit)
                {
                    if (Orientation == Orientation.Vertical)
                    {
                        Cursor = Cursors.VSplit;
                        return; // <=============== ***** NOTE ***** FORCED OUT
                    }

                    Cursor = Cursors.HSplit;
                    return; // <=============== ***** NOTE ***** FORCED OUT
                }

                // Over the splitter with a custom cursor: keep it and skip the reset below.
                return;
            }
        }

        // Null restores the inherited cursor when off the splitter or disabled.
        Cursor = null;
    }

    /// <summary>
    ///     setting the cursor back to the default cursor when the mouse leaves
    ///     a grabhandle or splitter region
    /// </summary>
    /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);

        Cursor = null;
    }

    /// <summary>
    ///     OnVisibleChanged
    /// </summary>
    /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
    protected override void OnVisibleChanged(EventArgs e)
    {
        base.OnVisibleChanged(e);


        // Reapplies the stored width in case the base value changed while hidden.
        if (base.SplitterWidth != _splitterWidth)
        {
            base.SplitterWidth = _splitterWidth;
        }
    }
}
}
