namespace PriraTor.Core.IO;

/// <summary>
/// Explicit values; RefreshAll is zero, the default.
/// </summary>
public enum FolderRefreshModes
{
    RefreshAll = 0,
    RefreshToFirstFile = 1,
    RefreshFoldersOnly = 2
}
