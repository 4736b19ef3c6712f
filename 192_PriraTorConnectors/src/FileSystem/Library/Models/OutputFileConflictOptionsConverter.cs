namespace PriraTor.Connectors.FileSystem.Library.Models;

/// <summary>
/// The conflict options as the names a list setting stores, and back.
/// </summary>
internal static class OutputFileConflictOptionsConverter
{
    public static string[] GetOptions() => Enum.GetNames<OutputFileConflictOptions>();

    /// <summary>
    /// An empty or unknown name is Abort, the option that never changes an existing file.
    /// </summary>
    public static OutputFileConflictOptions FromName(string? name) =>
        Enum.TryParse<OutputFileConflictOptions>(name, true, out var option) ? option : OutputFileConflictOptions.Abort;
}
