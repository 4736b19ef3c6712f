namespace PriraTor.Connectors.FileSystem.Library.Models;

/// <summary>
/// Record class defining parameters for writing a file to a target folder.
/// </summary>
internal record OutputRequest
{
    /// <summary>
    /// Path of the file to be written to the <see cref="TargetName"/> in the <see cref="TargetFolder"/>.
    /// </summary>
    public string SourceFile { get; init; }

    /// <summary>File name for target file.</summary>
    public string TargetName { get; init; }

    /// <summary>Folder where the file should be written.</summary>
    public string TargetFolder { get; init; }

    /// <summary>True if missing folders are to be created.</summary>
    public bool CreateMissingFolders { get; init; }

    /// <summary>True to use a temporary extension during copy.</summary>
    public bool UseTemporaryExtension { get; init; }

    /// <summary>Extension to be used as TMP file extension.</summary>
    public string TemporaryExtension { get; init; }

    /// <summary>Option for handling file conflicts.</summary>
    public OutputFileConflictOptions FileConflictOption { get; init; }
}
