// Missing from the shipped part: the path face of the blob file system. Paths are handled as on the machine
// ("/" separated), except that a full path is the resolved blob path, not one under the working directory.
using System.IO.Abstractions;

namespace PriraTor.WebApps.Common.Infrastructure.Filesystem.AzureBlob
{
    public class AzureBlobPathWrapper : PathWrapper
    {
        private readonly IPathResolverHelper _resolver;

        public AzureBlobPathWrapper(IFileSystem nativeFileSystem, IPathResolverHelper resolver) : base(nativeFileSystem)
        {
            _resolver = resolver;
        }

        public override string GetFullPath(string path) => BlobLocation.Parse(_resolver.Resolve(path)).FullName;
    }
}
