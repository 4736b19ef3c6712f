// Written for the build: the first commit calls this dialog (DefineZones_Form's resize tool) but
// does not ship it. The plainest form its caller needs: width and height boxes with OK and Cancel.
using System;
using System.Windows.Forms;

using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.UI.WinForms;

internal class Resize_Form : FenveTia
{
    private readonly NumericUpDown Width_NumericUpDown = new NumericUpDown { Minimum = 1, Maximum = 100000, DecimalPlaces = 0, Left = 90, Top = 12, Width = 100 };
    private readonly NumericUpDown Height_NumericUpDown = new NumericUpDown { Minimum = 1, Maximum = 100000, DecimalPlaces = 0, Left = 90, Top = 42, Width = 100 };

    public Resize_Form(AppContext app_context, ILogger logger) : base(app_context, logger)
    {
        Text = "Resize";
        FormBorderStyle = FormBorderStyle.FixedDialog;
        ClientSize = new System.Drawing.Size(280, 110);
        var ok_button = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 110, Top = 75 };
        var cancel_button = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 195, Top = 75 };
        Controls.AddRange(new Control[]
        {
            new Label { Text = "Width", Left = 12, Top = 14, AutoSize = true }, Width_NumericUpDown,
            new Label { Text = "Height", Left = 12, Top = 44, AutoSize = true }, Height_NumericUpDown,
            ok_button, cancel_button
        });
        AcceptButton = ok_button;
        CancelButton = cancel_button;
    }

    /// <summary>
    /// Shows the current size; the caller's values are replaced only on OK.
    /// </summary>
    public DialogResult ShowResizeForm(IWin32Window owner, ref decimal width, ref decimal height)
    {
        Width_NumericUpDown.Value = Math.Clamp(Math.Round(width), Width_NumericUpDown.Minimum, Width_NumericUpDown.Maximum);
        Height_NumericUpDown.Value = Math.Clamp(Math.Round(height), Height_NumericUpDown.Minimum, Height_NumericUpDown.Maximum);

        var result = ShowDialog(owner);
        if (result == DialogResult.OK)
        {
            width = Width_NumericUpDown.Value;
            height = Height_NumericUpDown.Value;
        }

        return result;
    }
}
