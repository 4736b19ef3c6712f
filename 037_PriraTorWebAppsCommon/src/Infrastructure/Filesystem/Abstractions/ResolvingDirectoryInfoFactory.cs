/*
 * Turns a directory name into directory information from the wrapped file system. The name goes
 * through the resolver first, so callers can pass unresolved names and get the resolved location's
 * info back.
 */
using System.IO.Abstractions;

namespace PriraTor.WebApps.Common.Infrastructure.Filesystem.Abstractions;

public class ResolvingDirectoryInfoFactory : IDirectoryInfoFactory
{
    private readonly FileSystem _filesystem;
    private readonly IPathResolverHelper _resolver;

    public ResolvingDirectoryInfoFactory(FileSystem filesystem, IPathResolverHelper resolver)
    {
        _filesystem = filesystem;
        _resolver = resolver;
    }

    /// <summary>
    /// Like ResolvingFileInfoFactory: only the name given here is resolved.
    /// </summary>
    public IDirectoryInfo FromDirectoryName(string directoryName)
    {
        return _filesystem.DirectoryInfo.FromDirectoryName(_resolver.Resolve(directoryName));
    }
}
