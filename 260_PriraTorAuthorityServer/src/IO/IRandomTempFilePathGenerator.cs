namespace PriraTor.AuthorityServer.IO;

/// <summary>
/// Generates a unique temp file path (not yet created on disk) for downloads.
/// </summary>
public interface IRandomTempFilePathGenerator
{
    /// <summary>
    /// Each call should give a new path; the file is not created.
    /// </summary>
    string GeneratePath();
}
