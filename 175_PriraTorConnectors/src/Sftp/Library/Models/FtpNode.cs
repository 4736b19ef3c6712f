/*
 * Describes one entry of a remote directory listing.
 */
namespace PriraTor.Connectors.Sftp.Library.Models;

public sealed class FtpNode
{
    public required string Name { get; init; }
    public required long Size { get; init; }
    public required string Path { get; init; }
    public required bool IsDirectory { get; init; }
    public required bool IsSymbolicLink { get; init; }

    public required DateTime DateModified { get; init; }

    /// <summary>
    /// Null for directories and symbolic links; otherwise the extension with its dot, e.g.
    /// "/in/a.pdf" gives ".pdf", and a name without one gives an empty string.
    /// </summary>
    public string? Extension => IsDirectory || IsSymbolicLink ? null : System.IO.Path.GetExtension(Path);
}
