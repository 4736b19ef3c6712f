// Written for the build: the handler of CreateGlobalResourceRequest (not shipped), beside the list and delete
// handlers over the same folder: each uploaded file is saved under its own name (its folder part dropped) in the
// shared resource folder, replacing a file of that name. An upload with no files saves nothing and answers false.
using PriraTor.WebApps.Common.Infrastructure.Filesystem;
using MediatR;
using System.IO.Abstractions;

namespace PriraTor.WebApps.Administration.API.Requests.Resources.Handlers;

public class CreateGlobalResourceRequestHandler : IRequestHandler<CreateGlobalResourceRequest, bool>
{
    private const string ResourcePath = "~/App_Data/Resources";
    private readonly IPathResolverHelper _resolver;
    private readonly IFileSystem _fileSystem;

    public CreateGlobalResourceRequestHandler(IFileSystem fileSystem, IPathResolverHelper resolver)
    {
        _fileSystem = fileSystem;
        _resolver = resolver;
    }

    public async Task<bool> Handle(CreateGlobalResourceRequest request, CancellationToken cancellationToken)
    {
        if (request.FileCollection == null || request.FileCollection.Count == 0)
            return false;

        var folder = _resolver.Resolve(ResourcePath);
        _fileSystem.Directory.CreateDirectory(folder);
        foreach (var file in request.FileCollection)
        {
            var name = _fileSystem.Path.GetFileName(file.FileName);
            if (string.IsNullOrWhiteSpace(name))
                continue;
            await using var target = _fileSystem.File.Create(_fileSystem.Path.Combine(folder, name));
            await file.CopyToAsync(target, cancellationToken);
        }
        return true;
    }
}
