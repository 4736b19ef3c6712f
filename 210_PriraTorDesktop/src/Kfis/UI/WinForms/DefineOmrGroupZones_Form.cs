// Written for the build: the first commit calls this dialog (the zone editor's OMR group tool) but does not ship it.
// The plainest form its caller needs: how many columns and rows of groups the drawn area holds, and whether the OMR
// boxes are found in the area automatically (else each group is split evenly); OK creates the groups, Cancel none.
using System.Drawing;
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.UI.WinForms;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal class DefineOmrGroupZones_Form : FenveTia
{
    private readonly NumericUpDown Columns_UpDown = new() { Left = 170, Top = 12, Width = 70, Minimum = 1, Maximum = 100, Value = 1 };
    private readonly NumericUpDown Rows_UpDown = new() { Left = 170, Top = 42, Width = 70, Minimum = 1, Maximum = 500, Value = 1 };
    private readonly CheckBox AutoScan_CheckBox = new() { Left = 12, Top = 74, AutoSize = true, Text = "Create fields from the OMR boxes found in the area", Checked = true };

    public DefineOmrGroupZones_Form(AppContext app_context, ILogger logger) : base(app_context, logger)
    {
        Text = "Define OMR Group Zones";
        FormBorderStyle = FormBorderStyle.FixedDialog;
        ClientSize = new Size(340, 140);
        var ok_button = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 172, Top = 105 };
        var cancel_button = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 253, Top = 105 };
        Controls.AddRange([
            new Label { Text = "Group columns:", Left = 12, Top = 15, AutoSize = true }, Columns_UpDown,
            new Label { Text = "Group rows:", Left = 12, Top = 45, AutoSize = true }, Rows_UpDown,
            AutoScan_CheckBox, ok_button, cancel_button]);
        AcceptButton = ok_button;
        CancelButton = cancel_button;
    }

    /// <summary>
    /// Shows the dialog over the zone editor; the values passed in are shown first (a count below one shows as one),
    /// and on OK the user's choices are handed back.
    /// </summary>
    public DialogResult ShowDefineOMRGroupZonesForm(KfiConfiguration kfi, IWin32Window owner, ref int columns, ref int rows, ref bool auto_scan)
    {
        Columns_UpDown.Value = Math.Clamp(columns, (int)Columns_UpDown.Minimum, (int)Columns_UpDown.Maximum);
        Rows_UpDown.Value = Math.Clamp(rows, (int)Rows_UpDown.Minimum, (int)Rows_UpDown.Maximum);
        AutoScan_CheckBox.Checked = auto_scan || (columns <= 0 && rows <= 0);
        _logger.LogInformation("Defining OMR group zones for KFI '{kfi}'", kfi?.Name);

        var result = ShowDialog(owner);
        if (result == DialogResult.OK)
        {
            columns = (int)Columns_UpDown.Value;
            rows = (int)Rows_UpDown.Value;
            auto_scan = AutoScan_CheckBox.Checked;
        }
        return result;
    }
}
