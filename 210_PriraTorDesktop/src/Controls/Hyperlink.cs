/*
 * Shows a label as a hyperlink by forcing an underlined font and drawing the text itself: red
 * while the pointer is over an enabled label, the fixed link colour otherwise when enabled, and
 * gray text when disabled. Mouse enter and leave flip the hover flag and call Refresh so the
 * colour changes at once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PriraTor.Desktop.Controls
{
    internal class Hyperlink : Label
    {
        private readonly Color _linkColour = Color.FromArgb(0, 102, 204);
        private bool _isMouseOver;

        protected override void OnFontChanged(EventArgs e)
        {
            // Setting Font calls this override again, but the new font is underlined, so the
            // recursion stops. base.OnFontChanged is called only once the font is underlined.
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
        /// Draws only the text at the padding offset and does not call base.OnPaint, so the label's
        /// usual text drawing is replaced.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Color color;
            if (Enabled && _isMouseOver)
            {
                color = Color.Red;
            }
            else if (Enabled)
            {
                color = _linkColour;
            }
            else
            {
                color = SystemColors.GrayText;
            }
            TextRenderer.DrawText(e.Graphics, Text, Font, new Point(Padding.Left, Padding.Top), color);
        }
    }
}
