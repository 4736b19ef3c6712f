/*
 * Lists the files in the global resources folder as resource models holding each file's name and
 * creation time. The folder is created first, so the first call on a fresh install returns an
 * empty array instead of failing on a missing directory. Only files directly in the folder are
 * returned; subfolders are not searched.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.API.Models.Resources;
using PriraTor.WebApps.Common.Infrastructure.Filesystem;
using MediatR;
using System.IO.Abstractions;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Administration.API.Requests.Resources.Handlers;

class GetGlobalResourcesRequestHandler : IRequestHandler<GetGlobalResourcesRequest, ResourceModel[]>
{
    private const string ResourcePath = "~/App_Data/Resources";
    private readonly IPathResolverHelper _resolver;
    private readonly IFileSystem _fileSystem;

    public GetGlobalResourcesRequestHandler(IFileSystem fileSystem, IPathResolverHelper resolver)
    {
        _fileSystem = fileSystem;
        _resolver = resolver;
    }

    public async Task<ResourceModel[]> Handle(GetGlobalResourcesRequest request, CancellationToken cancellationToken)
    {
        // CreateDirectory does nothing when the folder already exists, so it is safe to call on
        // every request before listing.
        _fileSystem.Directory.CreateDirectory(_resolver.Resolve(ResourcePath));

        // GetFiles with no pattern searches only the top level, so files in subfolders are left
        // out.
        var files = _fileSystem.DirectoryInfo.FromDirectoryName(_resolver.Resolve(ResourcePath)).GetFiles();
        
        var resourceModels = new List<ResourceModel>();

        foreach (var file in files)
        {
            resourceModels.Add(new ResourceModel
            {
                FileName = file.Name,
                Created = file.CreationTime
            });
        }

        return resourceModels.ToArray();
    }
}
