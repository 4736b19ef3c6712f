/*
 * Deletes one file from the global resources folder and returns true. Both the folder and the
 * requested file are turned into absolute, normalised paths. The file is deleted only if its path
 * lies strictly inside the folder. A path that escapes the folder and a file that does not exist
 * both raise the same FileNotFoundException, so callers cannot tell the two cases apart.
 */
using PriraTor.WebApps.Common.Infrastructure.Filesystem;
using MediatR;
using System;
using System.IO;
using System.IO.Abstractions;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Administration.API.Requests.Resources.Handlers;

public class DeleteGlobalResourceRequestHandler : IRequestHandler<DeleteGlobalResourceRequest, bool>
{
    private const string ResourcePath = "~/App_Data/Resources";
    private readonly IPathResolverHelper _resolver;
    private readonly IFileSystem _fileSystem;

    public DeleteGlobalResourceRequestHandler(IFileSystem fileSystem, IPathResolverHelper resolver)
    {
        _fileSystem = fileSystem;
        _resolver = resolver;
    }

    public async Task<bool> Handle(DeleteGlobalResourceRequest request, CancellationToken cancellationToken)
    {
        var baseFolder = _fileSystem.Path.GetFullPath(_resolver.Resolve(ResourcePath));
        // GetFullPath collapses ".." segments before the check below, so a name like "../x.txt"
        // resolves outside the folder and is rejected. Path.Combine returns a rooted FileName on
        // its own, so that path is also judged only by the prefix test.
        var fullPath = _fileSystem.Path.GetFullPath(_resolver.Resolve(Path.Combine(ResourcePath, request.FileName)));

        if (!IsWithinFolder(baseFolder, fullPath))
        {
            throw new FileNotFoundException("Unable to find file");
        }

        var path = _fileSystem.FileInfo.FromFileName(fullPath);
        
        if (path.Exists)
        {
            path.Delete();
        }
        else
        {
            throw new FileNotFoundException("Unable to find file");
        }
        return true;
    }

    /// <summary>
    /// Appending a separator stops a sibling folder from passing: with folder
    /// "/app/App_Data/Resources" the prefix becomes "/app/App_Data/Resources/", so
    /// "/app/App_Data/ResourcesOld/a.txt" fails. The comparison is ordinal, so it is
    /// case-sensitive.
    /// </summary>
    private static bool IsWithinFolder(string folder, string fullPath)
    {
        var prefix = folder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return fullPath.StartsWith(prefix, StringComparison.Ordinal);
    }
}
