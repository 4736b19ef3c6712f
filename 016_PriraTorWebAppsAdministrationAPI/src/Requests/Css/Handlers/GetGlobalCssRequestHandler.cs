/*
 * Returns the global CSS text by reading the first existing file in the Customisation folder under
 * App_Data. custom.css wins, template-custom.css is the fallback, and an empty string comes back
 * when neither file exists. Paths are turned into real locations by the injected resolver, and all
 * file access goes through IFileSystem.
 */
using PriraTor.WebApps.Common.Infrastructure.Filesystem;
using MediatR;
using System.IO.Abstractions;

namespace PriraTor.WebApps.Administration.API.Requests.Css.Handlers;

internal class GetGlobalCssRequestHandler : IRequestHandler<GetGlobalCssRequest, string>
{
    private IFileSystem _filesystem;
    private readonly IPathResolverHelper _resolver;

    public GetGlobalCssRequestHandler(IFileSystem filesystem, IPathResolverHelper resolver)
    {
        _filesystem = filesystem;
        _resolver = resolver;
    }
    public async Task<string> Handle(GetGlobalCssRequest request, CancellationToken cancellationToken)
    {
        if (_filesystem.File.Exists(_resolver.Resolve("~/App_Data/Customisation/custom.css")))
        {
            return _filesystem.File.ReadAllText(_resolver.Resolve("~/App_Data/Customisation/custom.css"));
        }

        if (_filesystem.File.Exists(_resolver.Resolve("~/App_Data/Customisation/template-custom.css")))
        {
            return _filesystem.File.ReadAllText(_resolver.Resolve("~/App_Data/Customisation/template-custom.css"));
        }

        return "";
    }

}
