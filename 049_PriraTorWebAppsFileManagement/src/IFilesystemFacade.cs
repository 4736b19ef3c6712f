/*
 * Declares file operations for callers: creating from a stream, importing a bundle and updating an
 * existing file, each returning the affected file's id.
 */
using System.IO;
using System.Security.Principal;
using System.Threading.Tasks;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.FileManagement
{
    public interface IFilesystemFacade
    {
        Task<FileId> Create(Stream data, string name, IMetadataCollection metadata, IPrincipal user = null);
        Task<FileId> ImportBundle(Stream data, IPrincipal user = null);
        Task<FileId> Update(FileId id, Stream subject = null, IMetadataCollection metadata = null, string name = null);
    }
}
