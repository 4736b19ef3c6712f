/*
 * Shows a save-file dialog opened in the given folder with a suggested file name and one file-type
 * filter: PDF when the profile type is PDF in any letter case, otherwise TIFF. The overwrite
 * prompt is off, so choosing an existing file raises no warning. ShowPrompt returns the chosen
 * path on OK and an empty string otherwise.
 */
using PriraTor.Windows.Native;
using System;
using System.Windows.Forms;

namespace PriraTor.Desktop.Jobs.Output;

internal class ChooseOutputFile
{
    private readonly string _profileFileType;
    private readonly string _dialogTitle;
    private readonly string _defaultFolderPath;
    private readonly string _defaultFilename;
    private readonly IWin32Window? _ownerWindow;

    public ChooseOutputFile(string profile_file_type, string dialog_title, string default_folder_path, string default_filename, IWin32Window? owner_window)
    {
        _profileFileType = profile_file_type;
        _dialogTitle = dialog_title;
        _defaultFolderPath = default_folder_path;
        _defaultFilename = default_filename;
        _ownerWindow = owner_window;
    }

    public string ShowPrompt()
    {
        // The dialog is disposed when ShowPrompt returns.
        using var renamer = new OIFileDialog(FileDialogTypes.SaveFile, false);

        renamer.DirectoryPath = _defaultFolderPath;
        renamer.FilePath = _defaultFilename;
        renamer.Title = _dialogTitle;
        renamer.DisplayOverwritePrompt = false;

        if (string.Equals(_profileFileType, "PDF", StringComparison.InvariantCultureIgnoreCase))
        {
            renamer.AddFileType("PDF Documents", "*.pdf");
        }
        else
        {
            renamer.AddFileType("TIFF Images", "*.tif");
        }

        if (renamer.ShowDialog(_ownerWindow) == DialogResult.OK)
        {
            return renamer.FilePath;
        }
        return string.Empty;
    }
}
