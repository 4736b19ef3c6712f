// Written for the build: the first commit shows this form at start-up when the
// ApplicationConfiguration.ShowStartupHints setting is on, but does not ship it. The plainest form:
// a "show at start-up" box that sets the same setting the options screen edits, and Close.
using System;
using System.Windows.Forms;

using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;
using PriraTor.Desktop.UI.WinForms;

namespace PriraTor.Desktop.StartupAndExit.UI.WinForms;

internal class StartupHints_Form : FenveTia
{
    private readonly CheckBox ShowAtStartup_CheckBox = new CheckBox { Text = "Show hints at start-up", Left = 12, Top = 16, AutoSize = true };

    public StartupHints_Form(AppContext app_context, ILogger logger) : base(app_context, logger)
    {
        Text = "Hints";
        FormBorderStyle = FormBorderStyle.FixedDialog;
        ClientSize = new System.Drawing.Size(300, 55);
        var close_button = new Button { Text = "Close", DialogResult = DialogResult.OK, Left = 213, Top = 12 };
        Controls.AddRange(new Control[] { ShowAtStartup_CheckBox, close_button });
        AcceptButton = close_button;
        CancelButton = close_button;
    }

    public void ShowStartupHintsForm(IWin32Window owner)
    {
        ShowAtStartup_CheckBox.Checked = _appContext.AppConfig.ShowStartupHints;
        ShowDialog(owner);
        _appContext.AppConfig.ShowStartupHints = ShowAtStartup_CheckBox.Checked;
    }
}
