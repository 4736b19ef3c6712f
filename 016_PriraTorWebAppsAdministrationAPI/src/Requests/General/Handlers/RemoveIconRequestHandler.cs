/*
 * Removes custom icons by deleting the whole customisation icons folder and reports whether there
 * was a folder to delete.
 */
using System.IO.Abstractions;

using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.General.Handlers
{
    public class RemoveIconRequestHandler : IRequestHandler<RemoveIconRequest, bool>
    {
        private const string CustomPath = "~/App_Data/Customisation/Icons/";
        readonly IFileSystem _filesystem;

        public RemoveIconRequestHandler(IFileSystem filesystem)
        {
            _filesystem = filesystem;
        }

        public async Task<bool> Handle(RemoveIconRequest request, CancellationToken cancellationToken)
        {
            // When the folder is missing, the handler returns false and changes nothing.
            if (!_filesystem.Directory.Exists(CustomPath))
            {
                return false;
            }

            // The recursive delete removes every file and subfolder in the icons folder, not only
            // the favicon.
            _filesystem.Directory.Delete(CustomPath, true);
            return true;
        }
    }
}
