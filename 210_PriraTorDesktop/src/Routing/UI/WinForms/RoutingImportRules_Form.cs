// Written for the build: the first commit calls this dialog (Route_Form's rule import) but does not ship it. The
// plainest form its caller needs: the delimited text file to import, and for each rule field the 1-based column it is
// read from (0 = not in the file); OK hands both back, Cancel imports nothing.
using System.Drawing;
using Microsoft.Extensions.Logging;
using PriraTor.Desktop.UI.WinForms;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Routing.UI.WinForms;

internal class RoutingImportRules_Form : FenveTia
{
    /// <summary>
    /// The text is trimmed when the dialog returns its result.
    /// </summary>
    private readonly TextBox FilePath_TextBox = new() { Left = 12, Top = 30, Width = 330 };
    /// <summary>
    /// By default only rule name (column 1), matching keywords (2) and output folder (3) are read;
    /// every other field starts at 0.
    /// </summary>
    private readonly NumericUpDown RuleName_UpDown = Column(1);
    private readonly NumericUpDown MatchingKeywords_UpDown = Column(2);
    private readonly NumericUpDown MinimumMatchCount_UpDown = Column(0);
    private readonly NumericUpDown ExclusionKeywords_UpDown = Column(0);
    private readonly NumericUpDown MinimumExcludeCount_UpDown = Column(0);
    private readonly NumericUpDown OutputDirectoryPath_UpDown = Column(3);
    private readonly NumericUpDown EmailAddress_UpDown = Column(0);
    private readonly NumericUpDown EmailMessage_UpDown = Column(0);
    private readonly NumericUpDown FileType_UpDown = Column(0);

    /// <summary>
    /// Columns run from 0 to 255, and 0 means the field is not in the file.
    /// </summary>
    private static NumericUpDown Column(int value) => new() { Minimum = 0, Maximum = 255, Value = value, Width = 60 };

    public RoutingImportRules_Form(AppContext app_context, ILogger logger) : base(app_context, logger)
    {
        Text = "Import Rules";
        FormBorderStyle = FormBorderStyle.FixedDialog;
        ClientSize = new Size(440, 400);

        var browse_button = new Button { Text = "Browse...", Left = 350, Top = 29, AutoSize = true };
        browse_button.Click += (_, _) => BrowseForFile();
        Controls.AddRange([new Label { Text = "Rules file (one rule per line, comma separated):", Left = 12, Top = 10, AutoSize = true }, FilePath_TextBox, browse_button,
            new Label { Text = "Column of each field (0 = not in the file):", Left = 12, Top = 62, AutoSize = true }]);

        // Each caption is paired with its column control, and the rows are laid out top down in
        // this order.
        var rows = new (string caption, NumericUpDown up_down)[]
        {
            ("Rule name", RuleName_UpDown), ("Matching keywords", MatchingKeywords_UpDown), ("Minimum match count", MinimumMatchCount_UpDown),
            ("Exclusion keywords", ExclusionKeywords_UpDown), ("Minimum exclude count", MinimumExcludeCount_UpDown),
            ("Output folder", OutputDirectoryPath_UpDown), ("Email address", EmailAddress_UpDown), ("Email message", EmailMessage_UpDown),
            ("File type", FileType_UpDown),
        };
        for (var row = 0; row < rows.Length; row++)
        {
            // Rows are 30 pixels apart from 88, so the ninth row sits at 328, above the buttons at
            // 365.
            var top = 88 + row * 30;
            Controls.Add(new Label { Text = rows[row].caption, Left = 12, Top = top + 3, Width = 200 });
            rows[row].up_down.Left = 220;
            rows[row].up_down.Top = top;
            Controls.Add(rows[row].up_down);
        }

        var ok_button = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 272, Top = 365 };
        var cancel_button = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 353, Top = 365 };
        Controls.AddRange([ok_button, cancel_button]);
        // Enter confirms the dialog and Escape cancels it.
        AcceptButton = ok_button;
        CancelButton = cancel_button;
    }

    /// <summary>
    /// Shows the dialog; on OK, the file chosen and the column of each rule field.
    /// </summary>
    public DialogResult ShowRoutingImportRulesForm(IWin32Window owner, out string import_file_path, out ImportRuleFieldColumns import_columns)
    {
        // Blocks until the dialog is closed by OK, Cancel or the close box.
        var result = ShowDialog(owner);
        // The path and columns are filled in whatever the result, so callers must check for OK
        // before they use them.
        import_file_path = FilePath_TextBox.Text.Trim();
        import_columns = new ImportRuleFieldColumns
        {
            RuleName = (int)RuleName_UpDown.Value,
            MatchingKeywords = (int)MatchingKeywords_UpDown.Value,
            MinimumMatchCount = (int)MinimumMatchCount_UpDown.Value,
            ExclusionKeywords = (int)ExclusionKeywords_UpDown.Value,
            MinimumExcludeCount = (int)MinimumExcludeCount_UpDown.Value,
            OutputDirectoryPath = (int)OutputDirectoryPath_UpDown.Value,
            EmailAddress = (int)EmailAddress_UpDown.Value,
            EmailMessage = (int)EmailMessage_UpDown.Value,
            FileType = (int)FileType_UpDown.Value,
        };
        // The result and path are logged on every close, including Cancel.
        _logger.LogInformation("Import rules dialog closed ({result}), file '{path}'", result, import_file_path);
        return result;
    }

    private void BrowseForFile()
    {
        // The file dialog starts from the path already typed, and text and CSV files are listed
        // first.
        using var dialog = new OpenFileDialog { Filter = "Text files (*.txt;*.csv)|*.txt;*.csv|All files (*.*)|*.*", FileName = FilePath_TextBox.Text };
        // Cancelling the file dialog leaves the typed path as it was.
        if (dialog.ShowDialog(this) == DialogResult.OK)
        {
            FilePath_TextBox.Text = dialog.FileName;
        }
    }
}
