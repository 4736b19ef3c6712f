/*
 * Provides the System.IO.Abstractions path API by delegating to the path object of the given file
 * system. Methods that inspect one specific location, such as GetFullPath, GetFileName or
 * IsPathRooted, first pass their string paths through the resolver's Resolve. Methods that only
 * build or change text, such as Combine, Join and ChangeExtension, and the character and temp-path
 * members pass their arguments through unchanged. Results therefore describe mapped paths whenever
 * the input was resolved.
 */
using System;
using System.IO.Abstractions;

namespace PriraTor.WebApps.Common.Infrastructure.Filesystem.Abstractions;

public class ResolvingPathWrapper: IPath
{
    /// <summary>
    /// Mapper applied to the string path arguments of location-inspecting members only.
    /// </summary>
    private readonly IPathResolverHelper _resolver;
    /// <summary>
    /// Path object of the given file system; every call ends here.
    /// </summary>
    private readonly IPath _inner;

    public ResolvingPathWrapper(IFileSystem filesystem, IPathResolverHelper resolver)
    {
        _resolver = resolver;
        _inner = filesystem.Path;
    }

    /// <summary>
    /// The argument is not mapped, so the extension is changed on the caller's own string.
    /// </summary>
    public string ChangeExtension(string path, string extension)
    {
        return _inner.ChangeExtension(path, extension);
    }

    /// <summary>
    /// Combining works on the raw strings, so the result has to pass through another resolving
    /// member before it refers to a mapped location.
    /// </summary>
    public string Combine(params string[] paths)
    {
        return _inner.Combine(paths);
    }

    public string Combine(string path1, string path2)
    {
        return _inner.Combine(path1, path2);
    }

    public string Combine(string path1, string path2, string path3)
    {
        return _inner.Combine(path1, path2, path3);
    }

    public string Combine(string path1, string path2, string path3, string path4)
    {
        return _inner.Combine(path1, path2, path3, path4);
    }

    /// <summary>
    /// The directory name comes from the mapped path, so it can differ from the directory part of
    /// the caller's string.
    /// </summary>
    public string GetDirectoryName(string path)
    {
        return _inner.GetDirectoryName(_resolver.Resolve(path));
    }

    /// <summary>
    /// The extension is taken from the unmapped string.
    /// </summary>
    public string GetExtension(string path)
    {
        return _inner.GetExtension(path);
    }

    /// <summary>
    /// The file name comes from the mapped path, so a mapping that renames the last segment changes
    /// the result.
    /// </summary>
    public string GetFileName(string path)
    {
        return _inner.GetFileName(_resolver.Resolve(path));
    }

    public string GetFileNameWithoutExtension(string path)
    {
        return _inner.GetFileNameWithoutExtension(_resolver.Resolve(path));
    }

    /// <summary>
    /// The mapped path is made absolute against the process working directory.
    /// </summary>
    public string GetFullPath(string path)
    {
        return _inner.GetFullPath(_resolver.Resolve(path));
    }

    /// <summary>
    /// Both the path and the base are mapped before the path is made absolute against that base.
    /// </summary>
    public string GetFullPath(string path, string basePath)
    {
        return _inner.GetFullPath(_resolver.Resolve(path), _resolver.Resolve(basePath));
    }

    /// <summary>
    /// Character sets and temp locations depend on no argument, so there is nothing to map.
    /// </summary>
    public char[] GetInvalidFileNameChars()
    {
        return _inner.GetInvalidFileNameChars();
    }

    public char[] GetInvalidPathChars()
    {
        return _inner.GetInvalidPathChars();
    }

    public string GetPathRoot(string path)
    {
        return _inner.GetPathRoot(_resolver.Resolve(path));
    }

    public string GetRandomFileName()
    {
        return _inner.GetRandomFileName();
    }

    /// <summary>
    /// The temp file is created by the underlying path object and its path is returned without
    /// mapping.
    /// </summary>
    public string GetTempFileName()
    {
        return _inner.GetTempFileName();
    }

    public string GetTempPath()
    {
        return _inner.GetTempPath();
    }

    /// <summary>
    /// The check runs on the mapped path, while GetExtension above reads the caller's unmapped
    /// string.
    /// </summary>
    public bool HasExtension(string path)
    {
        return _inner.HasExtension(_resolver.Resolve(path));
    }

    /// <summary>
    /// Rootedness is judged on the mapped path, so a relative input that maps to an absolute path
    /// counts as rooted.
    /// </summary>
    public bool IsPathRooted(string path)
    {
        return _inner.IsPathRooted(_resolver.Resolve(path));
    }
    public bool IsPathFullyQualified(string path)
    {
        return _inner.IsPathFullyQualified(_resolver.Resolve(path));
    }
    /// <summary>
    /// Both arguments are mapped, so the relative path returned runs between two resolved
    /// locations.
    /// </summary>
    public string GetRelativePath(string relativeTo, string path)
    {
        return _inner.GetRelativePath(_resolver.Resolve(relativeTo), _resolver.Resolve(path));
    }

    /// <summary>
    /// Span arguments are raw text and go straight to the underlying path object.
    /// </summary>
    public string Join(ReadOnlySpan<char> path1, ReadOnlySpan<char> path2)
    {
        return _inner.Join(path1, path2);
    }

    public string Join(ReadOnlySpan<char> path1, ReadOnlySpan<char> path2, ReadOnlySpan<char> path3)
    {
        return _inner.Join(path1, path2, path3);
    }

    /// <summary>
    /// On success, charsWritten holds the length of the joined text in destination; when
    /// destination is too small, the call returns false.
    /// </summary>
    public bool TryJoin(ReadOnlySpan<char> path1, ReadOnlySpan<char> path2, ReadOnlySpan<char> path3, Span<char> destination,
        out int charsWritten)
    {
        return _inner.TryJoin(path1, path2, path3, destination, out charsWritten);
    }

    public bool TryJoin(ReadOnlySpan<char> path1, ReadOnlySpan<char> path2, Span<char> destination,
        out int charsWritten)
    {
        return _inner.TryJoin(path1, path2, destination, out charsWritten);
    }

    public char AltDirectorySeparatorChar => _inner.AltDirectorySeparatorChar;
    public char DirectorySeparatorChar => _inner.DirectorySeparatorChar;
    /// <summary>
    /// Taken from the wrapped path object rather than from this wrapper.
    /// </summary>
    public IFileSystem FileSystem => _inner.FileSystem;
    public char PathSeparator => _inner.PathSeparator;
    public char VolumeSeparatorChar => _inner.VolumeSeparatorChar;
   
    public char[] InvalidPathChars { get; }

    // The members IPath gained after the version these wrappers were first written against; they hand on to
    // the plain path functions as the members above do (a span is text, not a site path, so it is not resolved).
    public bool EndsInDirectorySeparator(string path) => _inner.EndsInDirectorySeparator(path);

    public bool EndsInDirectorySeparator(ReadOnlySpan<char> path) => _inner.EndsInDirectorySeparator(path);

    public string TrimEndingDirectorySeparator(string path) => _inner.TrimEndingDirectorySeparator(path);

    public ReadOnlySpan<char> TrimEndingDirectorySeparator(ReadOnlySpan<char> path) => _inner.TrimEndingDirectorySeparator(path);

    public string Join(string path1, string path2) => _inner.Join(path1, path2);

    public string Join(string path1, string path2, string path3) => _inner.Join(path1, path2, path3);

    public string Join(string path1, string path2, string path3, string path4) => _inner.Join(path1, path2, path3, path4);

    public string Join(params string[] paths) => _inner.Join(paths);

    public string Join(ReadOnlySpan<char> path1, ReadOnlySpan<char> path2, ReadOnlySpan<char> path3, ReadOnlySpan<char> path4) =>
        _inner.Join(path1, path2, path3, path4);

    public bool IsPathRooted(ReadOnlySpan<char> path) => _inner.IsPathRooted(path);

    public bool IsPathFullyQualified(ReadOnlySpan<char> path) => _inner.IsPathFullyQualified(path);

    public bool HasExtension(ReadOnlySpan<char> path) => _inner.HasExtension(path);

    public ReadOnlySpan<char> GetPathRoot(ReadOnlySpan<char> path) => _inner.GetPathRoot(path);

    public ReadOnlySpan<char> GetFileNameWithoutExtension(ReadOnlySpan<char> path) => _inner.GetFileNameWithoutExtension(path);

    public ReadOnlySpan<char> GetFileName(ReadOnlySpan<char> path) => _inner.GetFileName(path);

    public ReadOnlySpan<char> GetExtension(ReadOnlySpan<char> path) => _inner.GetExtension(path);

    public ReadOnlySpan<char> GetDirectoryName(ReadOnlySpan<char> path) => _inner.GetDirectoryName(path);
}
