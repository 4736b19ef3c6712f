/*
 * NumericUpDown that scales with display DPI, with 96 DPI as its design baseline.
 */
namespace PriraTor.Desktop.UI.WinForms.Controls
{
    using System.Drawing;
    using System.Windows.Forms;

internal class OINumericUpDown : NumericUpDown
{
    public OINumericUpDown()
    {
        AutoScaleDimensions = new SizeF(96F, 96F);
        AutoScaleMode = AutoScaleMode.Dpi;
    }
}
}
