namespace PriraTor.WebApps.Connectors.Extensions;

public static class FileInfoExtensions
{
    /// <summary>
    /// The file's last write time in UTC, which the catalogue compares to see whether an assembly
    /// changed.
    /// </summary>
    public static DateTime GetModifiedTime(this FileInfo fileInfo) => fileInfo.LastWriteTimeUtc;
}
