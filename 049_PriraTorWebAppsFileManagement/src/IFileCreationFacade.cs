// Written for the build: creates, imports and updates stored files and commits each change (the web app's
// FileCreationFacade implements it; the importer, capture and indexing parts call it).
using System.Security.Principal;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.FileManagement;

public interface IFileCreationFacade
{
    Task<IFile> Create(Stream data, string name, IMetadataCollection metadata, IPrincipal user = null);

    Task<IFile> ImportBundle(Stream data, IPrincipal user = null);

    Task<IFile> Update(FileId id, Stream subject = null, IMetadataCollection metadata = null, string name = null);
}
