// Written for the build: the first commit calls this dialog (the annotation toolbar's new stamp
// text item) but does not ship it. The plainest form its caller needs: the stamp text, buttons
// that insert the date and date-time placeholders at the caret, OK and Cancel.
using System;
using System.Windows.Forms;

using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.UI.WinForms;

internal class InputRubberStampText_Form : FenveTia
{
    private readonly TextBox StampText_TextBox = new TextBox { Left = 12, Top = 12, Width = 356 };
    private readonly Button InsertDate_Button = new Button { Text = "Date", Left = 12, Top = 42 };
    private readonly Button InsertDateTime_Button = new Button { Text = "Date and Time", Left = 97, Top = 42, Width = 110 };

    public InputRubberStampText_Form(AppContext app_context, ILogger logger) : base(app_context, logger)
    {
        Text = "Stamp Text";
        FormBorderStyle = FormBorderStyle.FixedDialog;
        ClientSize = new System.Drawing.Size(380, 110);
        var ok_button = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 212, Top = 78 };
        var cancel_button = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 293, Top = 78 };
        Controls.AddRange(new Control[] { StampText_TextBox, InsertDate_Button, InsertDateTime_Button, ok_button, cancel_button });
        AcceptButton = ok_button;
        CancelButton = cancel_button;
    }

    /// <summary>
    /// Edits <paramref name="stamp_text"/>; it is replaced only on OK.
    /// </summary>
    public DialogResult ShowDialogAndGetStampText(IWin32Window owner, ref string stamp_text, string date_placeholder, string date_time_placeholder)
    {
        StampText_TextBox.Text = stamp_text;
        InsertDate_Button.Click += (_, _) => InsertAtCaret(date_placeholder);
        InsertDateTime_Button.Click += (_, _) => InsertAtCaret(date_time_placeholder);

        var result = ShowDialog(owner);
        if (result == DialogResult.OK)
        {
            stamp_text = StampText_TextBox.Text;
        }

        return result;
    }

    private void InsertAtCaret(string text)
    {
        StampText_TextBox.SelectedText = text;
        StampText_TextBox.Focus();
    }
}
