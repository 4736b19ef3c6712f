/*
 * Button that paints an icon over its normal face, at one of nine alignments inset by a margin.
 * Setting Icon makes a sized copy plus two bitmaps, a normal one and a faded gray one, and OnPaint
 * picks between them from Enabled and the press state. The mouse handlers keep two flags, one for
 * a press in progress and one for whether the pointer is still inside, and the icon is drawn one
 * pixel down and right only while both hold. The button owns these images and frees them when they
 * are replaced and on dispose.
 */
namespace PriraTor.Desktop.UI.WinForms.Controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

internal class IconButton : Button
{
    private int _iconSize = 16;
    private Icon _icon;
    private Bitmap _enabledBitmap;
    private Bitmap _disabledBitmap;
    private bool _mouseIsDown;
    private bool _buttonIsDown;
    private int _iconMargin = 5;

    private ContentAlignment _iconAlignment = ContentAlignment.MiddleLeft;

    /// <summary>
    ///     maximum icon margin
    /// </summary>
    private readonly int _maxMargin = 20;

    public IconButton()
    {
    }

    /// <summary>
    /// Sets the size before any icon is assigned, so the first Icon gets this size.
    /// </summary>
    public IconButton(int size) => IconSize = size;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public Icon Icon
    {
        get => _icon;
        set
        {
            // Frees the previous icon and bitmaps first; assigning null therefore just clears the
            // icon.
            DisposeImages();
            if (value != null)
            {
                _icon = new Icon(value, new Size(_iconSize, _iconSize));
                try
                {
                    _enabledBitmap = _icon.ToBitmap();
                }
                catch
                {
                    _enabledBitmap = _icon.ToBitmap();
                }

                _disabledBitmap = CreateDisabledBitmapFromIcon(_icon);
            }
        }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public int IconSize
    {
        // Changing the size later does not rebuild the stored icon or bitmaps; OnPaint just scales
        // the existing bitmap into an IconSize square, so set this before Icon.
        set => _iconSize = value;
        get => _iconSize;
    }

    /// <summary>
    ///     icon margin
    /// </summary>

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public int IconMargin
    {
        set
        {
            // Values outside 1 to 20 are ignored and the previous margin stays, e.g. 0 or 25 leave
            // it unchanged.
            if (value > 0 && value <= _maxMargin)
            {
                _iconMargin = value;
            }
        }

        get => _iconMargin;
    }

    /// <summary>
    ///     icon alignment
    /// </summary>

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public ContentAlignment IconAlignment
    {
        set => _iconAlignment = value;
        get => _iconAlignment;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Only on explicit disposal, since the icon and bitmaps hold GDI+ handles owned by
            // this button.
            DisposeImages();
        }

        base.Dispose(disposing);
    }

    private void DisposeImages()
    {
        if (_icon != null)
        {
            _icon.Dispose();
            // Fields are nulled so a later call, e.g. Dispose after an Icon change, skips what was
            // already freed.
            _icon = null;
        }

        if (_enabledBitmap != null)
        {
            _enabledBitmap.Dispose();
            _enabledBitmap = null;
        }

        if (_disabledBitmap != null)
        {
            _disabledBitmap.Dispose();
            _disabledBitmap = null;
        }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);

        var x = 0;
        var y = 0;

        if (_icon != null)
        {
            // Positions are the top-left corner of the icon square; e.g. MiddleRight with Width
            // 100, Height 30, margin 5 and size 16 gives x = 100 - 5 - 16 = 79 and y = 15 - 8 = 7.
            // Centered axes ignore the margin.
            switch (_iconAlignment)
            {
                case ContentAlignment.TopLeft:
                    x = _iconMargin;
                    y = _iconMargin;
                    break;

                case ContentAlignment.MiddleLeft:
                    x = _iconMargin;
                    y = Height / 2 - _iconSize / 2;
                    break;

                case ContentAlignment.BottomLeft:
                    x = _iconMargin;
                    y = Height - _iconMargin - _iconSize;
                    break;

                case ContentAlignment.TopCenter:
                    x = Width / 2 - _iconSize / 2;
                    y = _iconMargin;
                    break;

                case ContentAlignment.MiddleCenter:
                    x = Width / 2 - _iconSize / 2;
                    y = Height / 2 - _iconSize / 2;
                    break;

                case ContentAlignment.BottomCenter:
                    x = Width / 2 - _iconSize / 2;
                    y = Height - _iconMargin - _iconSize;
                    break;

                case ContentAlignment.TopRight:
                    x = Width - _iconMargin - _iconSize;
                    y = _iconMargin;
                    break;

                case ContentAlignment.MiddleRight:
                    x = Width - _iconMargin - _iconSize;
                    y = Height / 2 - _iconSize / 2;
                    break;

                case ContentAlignment.BottomRight:
                    x = Width - _iconMargin - _iconSize;
                    y = Height - _iconMargin - _iconSize;
                    break;
            }

            if (_enabledBitmap != null && _disabledBitmap != null)
            {
                // The pressed look needs both a press in progress and the pointer inside the
                // button; it shifts the icon one pixel down and right.
                if (Enabled && _mouseIsDown && _buttonIsDown)
                {
                    e.Graphics.DrawImage(_enabledBitmap, new Rectangle(x + 1, y + 1, _iconSize, _iconSize));
                }
                else if (Enabled)
                {
                    e.Graphics.DrawImage(_enabledBitmap, new Rectangle(x, y, _iconSize, _iconSize));
                }
                else
                {
                    e.Graphics.DrawImage(_disabledBitmap, new Rectangle(x, y, _iconSize, _iconSize));
                }
            }
        }
    }

    protected override void OnMouseDown(MouseEventArgs mevent)
    {
        base.OnMouseDown(mevent);

        // A press starts with the pointer inside the button, so both flags are set.
        _mouseIsDown = true;
        _buttonIsDown = true;
        Invalidate();
    }

    protected override void OnMouseUp(MouseEventArgs mevent)
    {
        base.OnMouseUp(mevent);

        // _buttonIsDown is left as is; with _mouseIsDown false the pressed look is off anyway, and
        // the next press sets it again.
        _mouseIsDown = false;
        Invalidate();
    }

    protected override void OnMouseMove(MouseEventArgs mevent)
    {
        base.OnMouseMove(mevent);

        // Redraw button (for down state) if member is true and if the mouse is inside/outside the button 
        if (_mouseIsDown)
        {
            // Repaints only when the pointer crosses the edge, not on every move.
            if (MouseIsInsideButton(mevent.X, mevent.Y))
            {
                if (_buttonIsDown == false)
                {
                    _buttonIsDown = true;
                    Invalidate();
                }
            }
            else
            {
                if (_buttonIsDown)
                {
                    _buttonIsDown = false;
                    Invalidate();
                }
            }
        }
    }

    // Verify if coordinate is inside button surface 
    private bool MouseIsInsideButton(int mouseX, int mouseY) =>
        mouseX > 0 && mouseX < Width && mouseY > 0 && mouseY < Height;

    // Create a disabled bitmap from an icon 
    private Bitmap CreateDisabledBitmapFromIcon(Icon icon)
    {
        // Works on a fresh bitmap of the icon, reading and writing one pixel at a time.
        var bitmap = icon.ToBitmap();
        var width = bitmap.Width;
        var height = bitmap.Height;

        for (var iRow = 0; iRow < height; iRow++)
        {
            for (var iCol = 0; iCol < width; iCol++)
            {
                var color = bitmap.GetPixel(iCol, iRow);

                // Average of the channels, then compressed into about 85 to 255 so the result is a
                // light gray: black gives 85, white gives 254.98, rounded to 255; a pixel of 30,
                // 60, 90 averages 60 and becomes 125.
                var clrGray = (color.R + color.G + color.B) / 3;
                clrGray = Convert.ToInt32((clrGray * 0.6666) + 85);
                // Alpha is capped at 160, so opaque pixels become partly see-through while fainter
                // ones keep their own alpha.
                var alpha = color.A < 160 ? color.A : 160;
                var winColor = Color.FromArgb(alpha, clrGray, clrGray, clrGray);
                bitmap.SetPixel(iCol, iRow, winColor);
            }
        }

        return bitmap;
    }
}
}
