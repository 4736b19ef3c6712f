using System;
using System.IO.Abstractions;

namespace PriraTor.WebApps.FileManagement;

/// <summary>
/// Local blob store: a file with id abcd... lives at dataDir/ab/cd/abcd..., two folder levels
/// below the root, which is the layout that the backup and orphan scans of the tool walk.
/// </summary>
public class FileStore : IFileStore
{
    private readonly string _dataDir;
    private readonly IFileSystem _fileSystem;

    public FileStore(string dataDir, IFileSystem fileSystem)
    {
        _dataDir = dataDir;
        _fileSystem = fileSystem;
    }

    public Guid CreateFile()
    {
        var id = Guid.NewGuid();
        ResolveFile(id).Directory!.Create();
        return id;
    }

    /// <summary>
    /// A stored path is taken relative to the store root; an absolute one stands as it is.
    /// </summary>
    public IFileInfo ResolveFile(string path)
    {
        return _fileSystem.FileInfo.FromFileName(_fileSystem.Path.Combine(_dataDir, path));
    }

    public IFileInfo ResolveFile(Guid id)
    {
        var name = id.ToString("N");
        return _fileSystem.FileInfo.FromFileName(_fileSystem.Path.Combine(_dataDir, name.Substring(0, 2), name.Substring(2, 2), name));
    }
}
