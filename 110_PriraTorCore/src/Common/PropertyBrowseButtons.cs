namespace PriraTor.Core.Common;

/// <summary>
/// Explicit values stay fixed even if members are reordered.
/// </summary>
public enum PropertyBrowseButtons
{
    CustomBrowseButton = 0,
    FileBrowseButton = 1,
    FolderBrowseButton = 2,

    // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
    Custom = CustomBrowseButton,
    File = FileBrowseButton,
    Folder = FolderBrowseButton,
    FolderBrowse = FolderBrowseButton,
    None = 3,
}
