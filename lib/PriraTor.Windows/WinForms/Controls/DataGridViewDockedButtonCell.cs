// Written for the build (lib/PriraTor.Windows): the button row of the client's property grid, a button that fills its
// cell and shows the cell's value as its text; a disabled cell is drawn greyed and a click on it raises nothing.
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace PriraTor.UI.WinForms.Controls;

/// <summary>
/// A disabled cell swallows clicks and mouse-downs and paints itself as a greyed button; an enabled
/// cell behaves exactly like the base button cell.
/// </summary>
public class DataGridViewDockedButtonCell : DataGridViewButtonCell
{
    public bool Enabled { get; set; } = true;

    public override object Clone()
    {
        // Grid rows get their cells by cloning the column template, and the base Clone does not
        // know about Enabled, so it is copied here.
        var clone = (DataGridViewDockedButtonCell)base.Clone();
        clone.Enabled = Enabled;
        return clone;
    }

    protected override void OnContentClick(DataGridViewCellEventArgs e)
    {
        if (Enabled)
            base.OnContentClick(e);
    }

    protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
    {
        // Blocking mouse-down as well keeps the base cell from starting its pressed state on a
        // disabled cell.
        if (Enabled)
            base.OnMouseDown(e);
    }

    protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState,
        object? value, object? formattedValue, string? errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
        DataGridViewPaintParts paintParts)
    {
        if (Enabled)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            return;
        }

        // Only the background and border parts of paintParts are honoured; the disabled button
        // itself is always drawn.
        if ((paintParts & DataGridViewPaintParts.Background) != 0)
        {
            using var back = new SolidBrush(cellStyle.BackColor);
            graphics.FillRectangle(back, cellBounds);
        }
        if ((paintParts & DataGridViewPaintParts.Border) != 0)
            PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);

        // The button fills the cell inside its borders. For example, a 100x24 cell with a 1-pixel
        // right and bottom border and none on the left or top gives a 99x23 button at the same
        // origin.
        var button_bounds = cellBounds;
        var border = BorderWidths(advancedBorderStyle);
        button_bounds.X += border.X;
        button_bounds.Y += border.Y;
        button_bounds.Width -= border.Right + border.X;
        button_bounds.Height -= border.Bottom + border.Y;
        // A formatted value that is not a string shows as empty text, and a style without a font
        // falls back to Control.DefaultFont.
        ButtonRenderer.DrawButton(graphics, button_bounds, formattedValue as string ?? string.Empty, cellStyle.Font ?? Control.DefaultFont,
            false, PushButtonState.Disabled);
    }
}
