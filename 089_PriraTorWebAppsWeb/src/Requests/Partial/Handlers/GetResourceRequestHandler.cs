/*
 * Serves files from the resources folder under App_Data. The requested name is combined with the
 * folder, and both the folder and the file path are resolved and normalised to backslashes. The
 * result must pass three checks before the local file response factory builds the reply. A request
 * that fails any check gets null instead of a response.
 */
using System.IO.Abstractions;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using PriraTor.WebApps.Common.Infrastructure.Filesystem;

namespace PriraTor.WebApps.Web.Requests.Partial.Handlers
{
    public class GetResourceRequestHandler : IRequestHandler<GetResourceRequest, LocalFileResponse>
    {
        private const string ResourcePath = "~/App_Data/Resources";

        private readonly ILocalFileResponseFactory _localFileResponseFactory;
        private readonly IFileSystem _fileSystem;
        private readonly IPathResolverHelper _resolver;

        public GetResourceRequestHandler(ILocalFileResponseFactory localFileResponseFactory, IFileSystem fileSystem, IPathResolverHelper resolver)
        {
            _localFileResponseFactory = localFileResponseFactory;
            _fileSystem = fileSystem;
            _resolver = resolver;
        }

        public async Task<LocalFileResponse> Handle(GetResourceRequest request, CancellationToken cancellationToken)
        {
            // If FileName is rooted, Path.Combine drops the folder and returns FileName alone. The
            // root-prefix check below then rejects it.
            string path = System.IO.Path.Combine(ResourcePath, request.FileName);

            var normalisedRoot = _resolver.Resolve(ResourcePath).Replace("/", "\\");
            var normalisedFile = _resolver.Resolve(path).Replace("/", "\\");

            var fileInfo = _fileSystem.FileInfo.FromFileName(path);
            var originalFilename = fileInfo.FullName;
            var normalisedOriginalFilename = originalFilename.Replace("/", "\\");
            var normalisedFileName = normalisedFile.Replace("/", "\\");

            // Appending a backslash to the trimmed root stops sibling folders passing the prefix
            // test. With root C:\site\App_Data\Resources, the path
            // C:\site\App_Data\ResourcesOld\a.css does not start with C:\site\App_Data\Resources\
            // and is refused.
            if (!normalisedFileName.EndsWith(normalisedOriginalFilename, System.StringComparison.InvariantCultureIgnoreCase) ||  // file name is not normalised 
                request.FileName.Contains("..") ||  // resource name contains ".."
                !normalisedFileName.StartsWith(normalisedRoot.TrimEnd('\\') + "\\", System.StringComparison.InvariantCultureIgnoreCase))  // file is outside the resources folder
            {
                // assume they're trying a directory traversal attack
                return null;
            }
            
            return _localFileResponseFactory.For(path);
        }
    }
}
