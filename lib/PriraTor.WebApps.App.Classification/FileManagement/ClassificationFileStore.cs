// Stand-in part of the classification app (see ClassificationService.cs): the store 089's ClassificationModule
// builds over the app's folder (~/App_Data/_internal/classification/) and registers by its interfaces. It gives
// each classification page its own folder there.
using System.IO.Abstractions;

namespace PriraTor.WebApps.App.Classification.FileManagement;

public interface IClassificationFileStore
{
    /// <summary>The page's folder in the store, made when missing.</summary>
    IDirectoryInfo ForPage(string pageId);
}

public class ClassificationFileStore : IClassificationFileStore
{
    private readonly string _root;
    private readonly IFileSystem _fileSystem;

    public ClassificationFileStore(string root, IFileSystem fileSystem)
    {
        _root = root;
        _fileSystem = fileSystem;
    }

    public IDirectoryInfo ForPage(string pageId)
    {
        var directory = _fileSystem.DirectoryInfo.FromDirectoryName(_fileSystem.Path.Combine(_root, pageId));
        if (!directory.Exists) directory.Create();
        return directory;
    }
}
