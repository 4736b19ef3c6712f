using System;
using System.IO;
using System.IO.Abstractions;
using Microsoft.Win32.SafeHandles;

namespace PriraTor.WebApps.Common.Infrastructure.Filesystem.Abstractions;

public class ResolvingFileStream : IFileStreamFactory
{
    private readonly IPathResolverHelper _resolver;
    private readonly IFileStreamFactory _inner;

    public ResolvingFileStream(FileSystem filesystem, IPathResolverHelper resolver)
    {
        _inner = filesystem.FileStream;
        _resolver = resolver;
    }

    public Stream Create(string path, FileMode mode)
    {
        return _inner.Create(_resolver.Resolve(path), mode);
    }

    public Stream Create(string path, FileMode mode, FileAccess access)
    {
        return _inner.Create(_resolver.Resolve(path), mode, access);
    }

    public Stream Create(string path, FileMode mode, FileAccess access, FileShare share)
    {
        return _inner.Create(_resolver.Resolve(path), mode, access, share);
    }

    public Stream Create(string path, FileMode mode, FileAccess access, FileShare share, int bufferSize)
    {
        return _inner.Create(_resolver.Resolve(path), mode, access, share, bufferSize);
    }

    public Stream Create(string path, FileMode mode, FileAccess access, FileShare share, int bufferSize,
        FileOptions options)
    {
        return _inner.Create(_resolver.Resolve(path), mode, access, share, bufferSize, options);
    }

    public Stream Create(string path, FileMode mode, FileAccess access, FileShare share, int bufferSize, bool useAsync)
    {
        return _inner.Create(_resolver.Resolve(path), mode, access, share, bufferSize, useAsync);
    }
#if NET5_0_OR_GREATER

    public Stream Create(SafeFileHandle handle, FileAccess access)
    {
        return _inner.Create(handle, access);
    }

    public Stream Create(SafeFileHandle handle, FileAccess access, int bufferSize)
    {
        return _inner.Create(handle, access, bufferSize);
    }

    public Stream Create(SafeFileHandle handle, FileAccess access, int bufferSize, bool isAsync)
    {
        return _inner.Create(handle, access, bufferSize, isAsync);
    }

#endif
    public Stream Create(IntPtr handle, FileAccess access)
    {
        return _inner.Create(handle, access);
    }

    public Stream Create(IntPtr handle, FileAccess access, bool ownsHandle)
    {
        return _inner.Create(handle, access, ownsHandle);
    }

    public Stream Create(IntPtr handle, FileAccess access, bool ownsHandle, int bufferSize)
    {
        return _inner.Create(handle, access, ownsHandle, bufferSize);
    }

    public Stream Create(IntPtr handle, FileAccess access, bool ownsHandle, int bufferSize, bool isAsync)
    {
        return _inner.Create(handle, access, ownsHandle, bufferSize, isAsync);
    }
}
