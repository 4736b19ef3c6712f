// Written for the build: the first commit calls this dialog (a job that asks for its output settings before output)
// but does not ship it. The plainest form its caller needs: the output folder (with Browse), the image base file name
// and base number, shown with the job's values; OK hands them back, Cancel gives none.
using System.Drawing;
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.Jobs.Output;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Jobs.UI.WinForms;

internal class JobOutputSettings_Form : FenveTia
{
    private readonly TextBox OutputDirectory_TextBox = new() { Left = 130, Top = 12, Width = 300 };
    private readonly TextBox ImageBaseFilename_TextBox = new() { Left = 130, Top = 44, Width = 300 };
    private readonly NumericUpDown ImageBaseNumber_UpDown = new() { Left = 130, Top = 76, Width = 120, Minimum = 0, Maximum = int.MaxValue };

    public JobOutputSettings_Form(AppContext app_context, ILogger logger) : base(app_context, logger)
    {
        Text = "Job Output Settings";
        FormBorderStyle = FormBorderStyle.FixedDialog;
        ClientSize = new Size(530, 150);
        var browse_button = new Button { Text = "Browse...", Left = 438, Top = 11, AutoSize = true };
        browse_button.Click += (_, _) => BrowseForFolder();
        var ok_button = new Button { Text = "OK", Left = 362, Top = 115 };
        ok_button.Click += (_, _) => Accept();
        var cancel_button = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 443, Top = 115 };
        Controls.AddRange([
            new Label { Text = "Output folder:", Left = 12, Top = 15, AutoSize = true }, OutputDirectory_TextBox, browse_button,
            new Label { Text = "Image base file name:", Left = 12, Top = 47, AutoSize = true }, ImageBaseFilename_TextBox,
            new Label { Text = "Image base number:", Left = 12, Top = 79, AutoSize = true }, ImageBaseNumber_UpDown,
            ok_button, cancel_button]);
        AcceptButton = ok_button;
        CancelButton = cancel_button;
    }

    /// <summary>
    /// Shows the job's output folder, base file name and number; the values chosen on OK, null on Cancel.
    /// </summary>
    public UserPromptedJobOutputValues? ShowDialog(JobConfiguration job, IWin32Window owner, string output_directory, string image_base_filename, int image_base_number)
    {
        Text = $"Job Output Settings - {job.Name}";
        OutputDirectory_TextBox.Text = output_directory ?? string.Empty;
        ImageBaseFilename_TextBox.Text = image_base_filename ?? string.Empty;
        ImageBaseNumber_UpDown.Value = Math.Max(0, image_base_number);

        if (ShowDialog(owner) != DialogResult.OK)
        {
            return null;
        }
        return new UserPromptedJobOutputValues
        {
            OutputDirectory = OutputDirectory_TextBox.Text.Trim(),
            ImageBaseFilename = ImageBaseFilename_TextBox.Text.Trim(),
            ImageBaseNumber = (int)ImageBaseNumber_UpDown.Value,
        };
    }

    private void Accept()
    {
        // The folder must exist (or be made) before output goes there.
        var directory = OutputDirectory_TextBox.Text.Trim();
        if (string.IsNullOrEmpty(directory))
        {
            LoggingNotification.LogWarningAndShowUser("Please enter the output folder.", Text);
            return;
        }
        try
        {
            Directory.CreateDirectory(directory);
        }
        catch (Exception ex)
        {
            _logger.LogWarning("Output folder '{directory}' could not be made: {message}", directory, ex.Message);
            LoggingNotification.LogWarningAndShowUser($"The output folder '{directory}' could not be used: {ex.Message}", Text);
            return;
        }
        DialogResult = DialogResult.OK;
        Close();
    }

    private void BrowseForFolder()
    {
        using var dialog = new FolderBrowserDialog { SelectedPath = OutputDirectory_TextBox.Text };
        if (dialog.ShowDialog(this) == DialogResult.OK)
        {
            OutputDirectory_TextBox.Text = dialog.SelectedPath;
        }
    }
}
