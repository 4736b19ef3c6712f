/*
 * Keeps an expiry time for each added file path, and a path counts as present until that time
 * passes. Paths compare case-insensitively, and expired entries are purged whenever Exists is
 * queried.
 */
namespace PriraTor.Core.Routing.Import;

internal class ProblemImportFileManager
{
    private readonly Dictionary<string, DateTime> _fileExpiries =
        new(StringComparer.CurrentCultureIgnoreCase);

    public void AddFiles(TimeSpan duration, params string[] file_paths)
    {
        // A zero duration means no expiry, and re-adding a path replaces its earlier expiry.
        var expiry = duration == TimeSpan.Zero
            ? DateTime.MaxValue
            : DateTime.Now + duration;

        foreach (var file_path in file_paths)
        {
            _fileExpiries[file_path] = expiry;
        }
    }

    public bool Exists(string file_path)
    {
        ClearExpired();
        return _fileExpiries.ContainsKey(file_path);
    }

    private void ClearExpired()
    {
        foreach (var file_path in _fileExpiries
                     .Where(kvp => kvp.Value < DateTime.Now)
                     .Select(kvp => kvp.Key)
                     .ToArray())
        {
            _fileExpiries.Remove(file_path);
        }
    }
}
