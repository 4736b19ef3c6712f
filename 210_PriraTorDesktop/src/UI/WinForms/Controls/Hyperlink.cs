/*
 * Label drawn as an underlined link whose text colour follows its state: red while the pointer is
 * over it, a fixed blue when enabled, and the system gray text colour when disabled.
 */
namespace PriraTor.Desktop.UI.WinForms.Controls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

internal class Hyperlink : Label
{
    private readonly Color _linkColour = Color.FromArgb(0, 102, 204);
    private bool _isMouseOver;

    /// <summary>
    /// Assigning an underlined copy raises this handler again, so the base handler runs once, with
    /// the underlined font.
    /// </summary>
    protected override void OnFontChanged(EventArgs e)
    {
        if (!Font.Underline)
        {
            Font = new Font(Font, FontStyle.Underline);
        }
        else
        {
            base.OnFontChanged(e);
        }
    }

    protected override void OnMouseEnter(EventArgs e)
    {
        _isMouseOver = true;
        Refresh();
        base.OnMouseEnter(e);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        _isMouseOver = false;
        Refresh();
        base.OnMouseLeave(e);
    }

    /// <summary>
    /// Replaces the label's own painting; only the text is drawn, in the colour chosen here.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        Color rgb;
        if (Enabled && _isMouseOver)
            rgb = Color.Red;
        else if (Enabled)
            rgb = _linkColour;
        else
            rgb = SystemColors.GrayText;
        TextRenderer.DrawText(e.Graphics, Text, Font, new Point(Padding.Top, Padding.Left), rgb);
    }
}
}
