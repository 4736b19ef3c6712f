namespace PriraTor.Core.IO;

/// <summary>
/// Explicit values; RefreshAll is zero, the default.
/// </summary>
public enum FolderRefreshModes
{
    RefreshAll = 0,
    RefreshToFirstFile = 1,
    RefreshFoldersOnly = 2,

    // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
    AlwaysRefreshWhenNoFilesAreFound = 3,
}
