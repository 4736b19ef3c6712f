using System.IO;
using System.Windows.Forms;

namespace PriraTor.Windows.Native;

/// <summary>The kind of file dialog; callers use several names for open and save.</summary>
public enum FileDialogTypes
{
    Open,
    OpenFile = Open,
    OpenFileDialog = Open,
    Save,
    SaveFile = Save,
    SaveFileDialog = Save,
    SaveAs = Save,
    FileSave = Save,
}

/// <summary>
/// An open or save file dialog over the Windows Forms dialogs, with filters added one file type at a
/// time, plus a folder browser.
/// </summary>
public sealed class OIFileDialog : IDisposable
{
    private readonly FileDialogTypes _type;
    private readonly bool _restoreDirectory;
    private readonly List<(string Name, string Pattern)> _fileTypes = new();
    private string[] _filePaths = Array.Empty<string>();
    private int _selectedFilter = -1;

    public OIFileDialog(FileDialogTypes type = FileDialogTypes.Open, bool restore_directory = true)
    {
        _type = type;
        _restoreDirectory = restore_directory;
    }

    public string? Title { get; set; }

    /// <summary>The chosen file (after ShowDialog) or the file name to start with.</summary>
    public string FilePath { get; set; } = string.Empty;

    public string[] FilePaths => _filePaths;

    public string? DirectoryPath { get; set; }

    /// <summary>Extension (without the dot) added to a name typed without one.</summary>
    public string? DefaultExtension { get; set; }

    /// <summary>Index of the filter shown first, into the file types in the order added.</summary>
    public int DefaultFilter { get; set; }

    /// <summary>Name of the filter shown first; wins over <see cref="DefaultFilter"/> when it names an added type.</summary>
    public string? DefaultFilterName { get; set; }

    public string? SelectedFilterName => _selectedFilter >= 0 && _selectedFilter < _fileTypes.Count ? _fileTypes[_selectedFilter].Name : null;

    public bool AllowMultiSelect { get; set; }

    public bool DisplayOverwritePrompt { get; set; } = true;

    public void AddFileType(string name, string pattern) => _fileTypes.Add((name, pattern));

    public DialogResult ShowDialog() => ShowDialog(null);

    public DialogResult ShowDialog(IWin32Window? owner)
    {
        using FileDialog dialog = _type == FileDialogTypes.Save
            ? new SaveFileDialog { OverwritePrompt = DisplayOverwritePrompt }
            : new OpenFileDialog { Multiselect = AllowMultiSelect };

        dialog.Title = Title ?? string.Empty;
        dialog.RestoreDirectory = _restoreDirectory;
        dialog.Filter = string.Join("|", _fileTypes.Select(t => $"{t.Name} ({t.Pattern})|{t.Pattern}"));
        int default_index = DefaultFilterName is null ? -1 : _fileTypes.FindIndex(t => t.Name == DefaultFilterName);
        if (default_index < 0)
        {
            default_index = DefaultFilter;
        }
        if (_fileTypes.Count > 0)
        {
            // FilterIndex counts from 1.
            dialog.FilterIndex = Math.Clamp(default_index, 0, _fileTypes.Count - 1) + 1;
        }
        if (!string.IsNullOrEmpty(DefaultExtension))
        {
            dialog.DefaultExt = DefaultExtension;
            dialog.AddExtension = true;
        }
        if (!string.IsNullOrEmpty(DirectoryPath))
        {
            dialog.InitialDirectory = DirectoryPath;
        }
        if (!string.IsNullOrEmpty(FilePath))
        {
            dialog.FileName = Path.GetFileName(FilePath);
            var dir = Path.GetDirectoryName(FilePath);
            if (string.IsNullOrEmpty(DirectoryPath) && !string.IsNullOrEmpty(dir))
            {
                dialog.InitialDirectory = dir;
            }
        }

        var result = owner is null ? dialog.ShowDialog() : dialog.ShowDialog(owner);
        if (result == DialogResult.OK)
        {
            FilePath = dialog.FileName;
            _filePaths = dialog.FileNames;
            DirectoryPath = Path.GetDirectoryName(dialog.FileName);
            _selectedFilter = dialog.FilterIndex - 1;
        }
        return result;
    }

    /// <summary>Asks for a folder; true with the chosen path on OK.</summary>
    public static bool BrowseForFolder(IWin32Window? owner, string prompt, string? initialPath, out string selected_path)
    {
        using var dialog = new FolderBrowserDialog
        {
            Description = prompt,
            UseDescriptionForTitle = true,
            InitialDirectory = initialPath ?? string.Empty,
            SelectedPath = initialPath ?? string.Empty,
        };
        var result = owner is null ? dialog.ShowDialog() : dialog.ShowDialog(owner);
        selected_path = result == DialogResult.OK ? dialog.SelectedPath : string.Empty;
        return result == DialogResult.OK;
    }

    public void Dispose()
    {
    }
}
