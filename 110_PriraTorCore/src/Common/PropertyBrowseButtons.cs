namespace PriraTor.Core.Common;

/// <summary>
/// Explicit values stay fixed even if members are reordered.
/// </summary>
public enum PropertyBrowseButtons
{
    CustomBrowseButton = 0,
    FileBrowseButton = 1,
    FolderBrowseButton = 2
}
