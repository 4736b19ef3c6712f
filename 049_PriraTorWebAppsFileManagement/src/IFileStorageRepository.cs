/*
 * Declares operations on stored file records identified by Guid, with mark-for-deletion and
 * restore offered alongside outright deletion, and a separate Commit method.
 */
using System.Security.Principal;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.FileManagement;

public interface IFileStorageRepository 
{
    IFile Create(IPrincipal? user = null, IMetadataCollection? metadata = null);
    IFile Get(Guid id);
    /// <summary>
    /// Two overloads take an id array; a bool argument selects this one, while inclusions or a
    /// cancellation token select the other.
    /// </summary>
    Task<IFile[]> Get(Guid[] ids, bool NoTracking = false);
    Task Commit();
    Task Delete(Guid fileId, CancellationToken cancellationToken);
    Task MarkForDeletion(Guid fileId, CancellationToken cancellationToken);
    Task RenameFile(Guid fileId, string newName);
    Task Restore(Guid fileId, CancellationToken cancellationToken);
    Task<IFile> Import(IBundle bundle);
    IEnumerable<IFile> Find(string filename);
    Task<IFile> Copy(Guid fileId, IMetadataCollection? metadata = null);
    Task<IEnumerable<IFile>> Get(Guid[] ids, FileDetailInclusions inclusions = null, CancellationToken cancellationToken = default);
}
