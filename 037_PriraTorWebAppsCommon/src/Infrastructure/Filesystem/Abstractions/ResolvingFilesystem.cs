/*
 * Assembles an IFileSystem whose file, directory, file info, directory info, stream and path
 * members all map incoming paths through one shared resolver, on top of a single real FileSystem
 * instance.
 */
using System.IO.Abstractions;

namespace PriraTor.WebApps.Common.Infrastructure.Filesystem.Abstractions;

public class ResolvingFilesystem : IFileSystem
{
    /// <summary>
    /// Every wrapper receives this same instance, so they all work on the same underlying file
    /// system.
    /// </summary>
    private FileSystem _filesystem;

    public ResolvingFilesystem(IPathResolverHelper resolver)
    {
        _filesystem = new FileSystem();
        File = new ResolvingFileWrapper(_filesystem, resolver);
        Directory = new ResolvingDirectoryWrapper(_filesystem, resolver);
        FileInfo = new ResolvingFileInfoFactory(_filesystem, resolver);
        DirectoryInfo = new ResolvingDirectoryInfoFactory(_filesystem, resolver);
        FileStream = new ResolvingFileStream(_filesystem, resolver);
        Path = new ResolvingPathWrapper(_filesystem, resolver);
    }

    public IFile File { get; }
    public IDirectory Directory { get; }
    public IFileInfoFactory FileInfo { get; }
    public IFileStreamFactory FileStream { get; }
    public IPath Path { get; }
    public IDirectoryInfoFactory DirectoryInfo { get; }
    /// <summary>
    /// Drive info and watchers come from the underlying file system with no path mapping at all.
    /// </summary>
    public IDriveInfoFactory DriveInfo => _filesystem.DriveInfo;
    public IFileSystemWatcherFactory FileSystemWatcher => _filesystem.FileSystemWatcher;
}
