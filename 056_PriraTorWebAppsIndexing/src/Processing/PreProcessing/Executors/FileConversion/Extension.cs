// Written for the build: not shipped; written from the file conversion stage and its runners, which use it.
namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors.FileConversion;

/// <summary>
/// A named group of file extensions, written without the dot ("doc", "docx").
/// </summary>
public class Extension
{
    public Extension(string name, params string[] extensions)
    {
        Name = name;
        Extensions = extensions;
    }

    public string Name { get; }

    public IReadOnlyList<string> Extensions { get; }

    /// <summary>
    /// True when the extension (as Path.GetExtension gives it, with its dot) is one of the group's,
    /// whatever its case. An empty extension matches none.
    /// </summary>
    public bool Matches(string extension)
    {
        if (string.IsNullOrEmpty(extension))
            return false;

        var bare = extension.TrimStart('.');
        return Extensions.Any(e => string.Equals(e, bare, StringComparison.OrdinalIgnoreCase));
    }

    public override string ToString() => Name;
}
