/*
 * Writes the submitted CSS over custom.css under App_Data/Customisation, then reads the file back,
 * so the caller gets what is actually stored on disk. Once this file has been written, it takes
 * precedence over the template file in GetGlobalCssRequestHandler.
 */
using PriraTor.WebApps.Common.Infrastructure.Filesystem;
using MediatR;
using System.IO.Abstractions;

namespace PriraTor.WebApps.Administration.API.Requests.Css.Handlers;

internal class SetGlobalCssRequestHandler : IRequestHandler<SetGlobalCssRequest, string>
{
    private IFileSystem _filesystem;
    private readonly IPathResolverHelper _resolver;

    public SetGlobalCssRequestHandler(IFileSystem filesystem, IPathResolverHelper resolver) {
        _filesystem = filesystem;
        _resolver = resolver;
    }
    public async Task<string> Handle(SetGlobalCssRequest request, CancellationToken cancellationToken)
    {
        _filesystem.File.WriteAllText(_resolver.Resolve("~/App_Data/Customisation/custom.css"), request.GlobalCssValue);

        return _filesystem.File.ReadAllText(_resolver.Resolve("~/App_Data/Customisation/custom.css"));
    }

}
