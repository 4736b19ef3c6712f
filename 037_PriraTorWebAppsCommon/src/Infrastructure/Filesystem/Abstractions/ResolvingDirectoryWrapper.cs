/*
 * Provides the System.IO.Abstractions directory API over the real file system. Each path argument
 * is first passed through the resolver's Resolve and then handed to the stock DirectoryWrapper.
 * Only path arguments are mapped; search patterns, search options, times and security objects pass
 * through as given. Paths that come back, for example from GetFiles or GetCurrentDirectory, are
 * the base class's results and are not mapped back into the form the caller used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Security.AccessControl;

namespace PriraTor.WebApps.Common.Infrastructure.Filesystem.Abstractions;

public class ResolvingDirectoryWrapper : DirectoryWrapper
{
    /// <summary>
    /// Mapper applied to every path argument before it reaches the base class.
    /// </summary>
    private readonly IPathResolverHelper _resolver;

    /// <summary>
    /// The base class performs the real directory operations against the given FileSystem.
    /// </summary>
    public ResolvingDirectoryWrapper(FileSystem filesystem, IPathResolverHelper resolver) : base(filesystem)
    {
        _resolver = resolver;
    }

    /// <summary>
    /// The returned info describes the mapped path, so its FullName shows the resolved location
    /// rather than the caller's string.
    /// </summary>
    public override IDirectoryInfo CreateDirectory(string path)
    {
        return base.CreateDirectory(_resolver.Resolve(path));
    }

    public override void Delete(string path)
    {
        base.Delete(_resolver.Resolve(path));
    }

    /// <summary>
    /// With recursive set to true, the mapped directory and everything under it are removed; with
    /// false, the directory must be empty.
    /// </summary>
    public override void Delete(string path, bool recursive)
    {
        base.Delete(_resolver.Resolve(path), recursive);
    }

    /// <summary>
    /// The existence check is made against the mapped path, so the answer reflects the resolved
    /// location, not the literal argument.
    /// </summary>
    public override bool Exists(string path)
    {
        return base.Exists(_resolver.Resolve(path));
    }

    public override DirectorySecurity GetAccessControl(string path)
    {
        return base.GetAccessControl(_resolver.Resolve(path));
    }

    public override DirectorySecurity GetAccessControl(string path, AccessControlSections includeSections)
    {
        return base.GetAccessControl(_resolver.Resolve(path), includeSections);
    }

    /// <summary>
    /// Local and UTC variants map the path in the same way and differ only in the time zone of the
    /// returned value.
    /// </summary>
    public override DateTime GetCreationTime(string path)
    {
        return base.GetCreationTime(_resolver.Resolve(path));
    }

    public override DateTime GetCreationTimeUtc(string path)
    {
        return base.GetCreationTimeUtc(_resolver.Resolve(path));
    }

    /// <summary>
    /// There is no path argument to map, so the process working directory is returned exactly as
    /// the base class reports it.
    /// </summary>
    public override string GetCurrentDirectory()
    {
        return base.GetCurrentDirectory();
    }

    /// <summary>
    /// The returned entries are built from the mapped path, so they name resolved locations that
    /// the caller may not recognize as its own input.
    /// </summary>
    public override string[] GetDirectories(string path)
    {
        return base.GetDirectories(_resolver.Resolve(path));
    }

    public override string[] GetDirectories(string path, string searchPattern)
    {
        return base.GetDirectories(_resolver.Resolve(path), searchPattern);
    }

    /// <summary>
    /// The search pattern is matched against entry names and is not mapped; only the starting
    /// directory is.
    /// </summary>
    public override string[] GetDirectories(string path, string searchPattern, SearchOption searchOption)
    {
        return base.GetDirectories(_resolver.Resolve(path), searchPattern, searchOption);
    }

    /// <summary>
    /// The root is taken from the mapped path, so a mapping that moves a path to another volume
    /// changes the root returned here.
    /// </summary>
    public override string GetDirectoryRoot(string path)
    {
        return base.GetDirectoryRoot(_resolver.Resolve(path));
    }

    public override string[] GetFiles(string path)
    {
        return base.GetFiles(_resolver.Resolve(path));
    }

    public override string[] GetFiles(string path, string searchPattern)
    {
        return base.GetFiles(_resolver.Resolve(path), searchPattern);
    }

    public override string[] GetFiles(string path, string searchPattern, SearchOption searchOption)
    {
        return base.GetFiles(_resolver.Resolve(path), searchPattern, searchOption);
    }

    public override string[] GetFileSystemEntries(string path)
    {
        return base.GetFileSystemEntries(_resolver.Resolve(path));
    }

    public override string[] GetFileSystemEntries(string path, string searchPattern)
    {
        return base.GetFileSystemEntries(_resolver.Resolve(path), searchPattern);
    }

    public override DateTime GetLastAccessTime(string path)
    {
        return base.GetLastAccessTime(_resolver.Resolve(path));
    }

    public override DateTime GetLastAccessTimeUtc(string path)
    {
        return base.GetLastAccessTimeUtc(_resolver.Resolve(path));
    }

    public override DateTime GetLastWriteTime(string path)
    {
        return base.GetLastWriteTime(_resolver.Resolve(path));
    }

    public override DateTime GetLastWriteTimeUtc(string path)
    {
        return base.GetLastWriteTimeUtc(_resolver.Resolve(path));
    }

    /// <summary>
    /// The parent is that of the mapped directory, and the returned info carries the resolved path.
    /// </summary>
    public override IDirectoryInfo GetParent(string path)
    {
        return base.GetParent(_resolver.Resolve(path));
    }

    /// <summary>
    /// Source and destination are mapped separately, each by its own Resolve call, before the move.
    /// </summary>
    public override void Move(string sourceDirName, string destDirName)
    {
        base.Move(_resolver.Resolve(sourceDirName), _resolver.Resolve(destDirName));
    }

    /// <summary>
    /// The security object is applied unchanged; only the target directory is mapped.
    /// </summary>
    public override void SetAccessControl(string path, DirectorySecurity directorySecurity)
    {
        base.SetAccessControl(_resolver.Resolve(path), directorySecurity);
    }

    public override void SetCreationTime(string path, DateTime creationTime)
    {
        base.SetCreationTime(_resolver.Resolve(path), creationTime);
    }

    public override void SetCreationTimeUtc(string path, DateTime creationTimeUtc)
    {
        base.SetCreationTimeUtc(_resolver.Resolve(path), creationTimeUtc);
    }

    /// <summary>
    /// This sets the working directory for the whole process, so every thread and every other
    /// component that uses relative paths is affected.
    /// </summary>
    public override void SetCurrentDirectory(string path)
    {
        base.SetCurrentDirectory(_resolver.Resolve(path));
    }

    /// <summary>
    /// Each setter maps the path and passes the time through unchanged; the base class decides
    /// whether it is read as local time or UTC.
    /// </summary>
    public override void SetLastAccessTime(string path, DateTime lastAccessTime)
    {
        base.SetLastAccessTime(_resolver.Resolve(path), lastAccessTime);
    }

    public override void SetLastAccessTimeUtc(string path, DateTime lastAccessTimeUtc)
    {
        base.SetLastAccessTimeUtc(_resolver.Resolve(path), lastAccessTimeUtc);
    }

    public override void SetLastWriteTime(string path, DateTime lastWriteTime)
    {
        base.SetLastWriteTime(_resolver.Resolve(path), lastWriteTime);
    }

    public override void SetLastWriteTimeUtc(string path, DateTime lastWriteTimeUtc)
    {
        base.SetLastWriteTimeUtc(_resolver.Resolve(path), lastWriteTimeUtc);
    }

    /// <summary>
    /// Resolve runs once, when this is called; the entries themselves are produced as the returned
    /// sequence is enumerated.
    /// </summary>
    public override IEnumerable<string> EnumerateDirectories(string path)
    {
        return base.EnumerateDirectories(_resolver.Resolve(path));
    }

    public override IEnumerable<string> EnumerateDirectories(string path, string searchPattern)
    {
        return base.EnumerateDirectories(_resolver.Resolve(path), searchPattern);
    }

    /// <summary>
    /// Choosing AllDirectories walks the whole tree under the mapped directory, and every returned
    /// path starts with that mapped path.
    /// </summary>
    public override IEnumerable<string> EnumerateDirectories(string path, string searchPattern,
        SearchOption searchOption)
    {
        return base.EnumerateDirectories(_resolver.Resolve(path), searchPattern, searchOption);
    }

    public override IEnumerable<string> EnumerateFiles(string path)
    {
        return base.EnumerateFiles(_resolver.Resolve(path));
    }

    public override IEnumerable<string> EnumerateFiles(string path, string searchPattern)
    {
        return base.EnumerateFiles(_resolver.Resolve(path), searchPattern);
    }

    public override IEnumerable<string> EnumerateFiles(string path, string searchPattern, SearchOption searchOption)
    {
        return base.EnumerateFiles(_resolver.Resolve(path), searchPattern, searchOption);
    }

    /// <summary>
    /// Files and directories are returned together, with the same lazy enumeration and mapped
    /// prefix as the methods above.
    /// </summary>
    public override IEnumerable<string> EnumerateFileSystemEntries(string path)
    {
        return base.EnumerateFileSystemEntries(_resolver.Resolve(path));
    }

    public override IEnumerable<string> EnumerateFileSystemEntries(string path, string searchPattern)
    {
        return base.EnumerateFileSystemEntries(_resolver.Resolve(path), searchPattern);
    }

    /// <summary>
    /// Only the starting path is mapped; the pattern and search option go to the base class as
    /// given.
    /// </summary>
    public override IEnumerable<string> EnumerateFileSystemEntries(string path, string searchPattern,
        SearchOption searchOption)
    {
        return base.EnumerateFileSystemEntries(_resolver.Resolve(path), searchPattern, searchOption);
    }
}
