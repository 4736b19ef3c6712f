/*
 * Reports whether a custom favicon exists by checking for favicon.ico under the customisation
 * icons folder through the injected file system abstraction.
 */
using System.IO.Abstractions;

using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.General.Handlers
{
    public class HasCustomIconRequestHandler : IRequestHandler<HasCustomIconRequest, bool>
    {
        private const string IconsPath = "~/App_Data/Customisation/Icons/";
        readonly IFileSystem _filesystem;

        public HasCustomIconRequestHandler(IFileSystem filesystem)
        {
            _filesystem = filesystem;
        }

        public async Task<bool> Handle(HasCustomIconRequest request, CancellationToken cancellationToken)
        {
            // The path keeps its leading ~ and is passed unchanged. A false result means no file
            // exists at that exact path.
            var hasCustom = _filesystem.File.Exists(IconsPath + "favicon.ico");
            return hasCustom;
        }
    }
}
