// Written for the build: the first commit calls this dialog (the main viewer's delete pages) but
// does not ship it. The plainest form its caller needs: a from/to page range, OK and Cancel.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.UI.WinForms;

internal class SelectPages_Dialog : FenveTia
{
    public enum SelectPagesMode
    {
        Delete,
    }

    private readonly NumericUpDown From_NumericUpDown = new NumericUpDown { Left = 60, Top = 12, Width = 80 };
    private readonly NumericUpDown To_NumericUpDown = new NumericUpDown { Left = 190, Top = 12, Width = 80 };

    public SelectPages_Dialog(AppContext app_context, ILogger logger) : base(app_context, logger)
    {
        FormBorderStyle = FormBorderStyle.FixedDialog;
        ClientSize = new System.Drawing.Size(290, 80);
        var ok_button = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 120, Top = 45 };
        var cancel_button = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 205, Top = 45 };
        Controls.AddRange(new Control[]
        {
            new Label { Text = "From", Left = 12, Top = 14, AutoSize = true }, From_NumericUpDown,
            new Label { Text = "To", Left = 160, Top = 14, AutoSize = true }, To_NumericUpDown,
            ok_button, cancel_button
        });
        AcceptButton = ok_button;
        CancelButton = cancel_button;
    }

    /// <summary>
    /// Asks for a range between <paramref name="minimum_page_number"/> and <paramref name="maximum_page_number"/>
    /// and returns its page numbers; none when cancelled. The range starts at the whole document when
    /// <paramref name="select_all_pages"/> is set, else at the first page alone.
    /// </summary>
    public IEnumerable<int> ShowSelectPagesPrompt(IWin32Window owner, SelectPagesMode mode, int minimum_page_number, int maximum_page_number, int page_count, bool select_all_pages)
    {
        Text = mode + " Pages (" + page_count + ")";
        From_NumericUpDown.Minimum = To_NumericUpDown.Minimum = minimum_page_number;
        From_NumericUpDown.Maximum = To_NumericUpDown.Maximum = maximum_page_number;
        From_NumericUpDown.Value = minimum_page_number;
        To_NumericUpDown.Value = select_all_pages ? maximum_page_number : minimum_page_number;

        if (ShowDialog(owner) != DialogResult.OK)
        {
            return Enumerable.Empty<int>();
        }

        int from = (int)Math.Min(From_NumericUpDown.Value, To_NumericUpDown.Value);
        int to = (int)Math.Max(From_NumericUpDown.Value, To_NumericUpDown.Value);
        return Enumerable.Range(from, to - from + 1).ToArray();
    }
}
