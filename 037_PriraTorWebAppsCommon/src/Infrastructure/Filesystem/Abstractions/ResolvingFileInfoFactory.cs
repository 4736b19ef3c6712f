/*
 * Creates file info objects for the real file system after mapping the given file name through the
 * resolver's Resolve.
 */
using System.IO;
using System.IO.Abstractions;

namespace PriraTor.WebApps.Common.Infrastructure.Filesystem.Abstractions;

public class ResolvingFileInfoFactory : IFileInfoFactory
{
    private readonly FileSystem _filesystem;
    private readonly IPathResolverHelper _resolver;

    public ResolvingFileInfoFactory(FileSystem filesystem, IPathResolverHelper resolver)
    {
        _filesystem = filesystem;
        _resolver = resolver;
    }

    /// <summary>
    /// The returned object holds the mapped path, so its FullName and Directory describe the
    /// resolved location.
    /// </summary>
    public IFileInfo FromFileName(string fileName)
    {
        return _filesystem.FileInfo.FromFileName(_resolver.Resolve(fileName));
    }
}
