/*
 * Service contract for upload sessions, each addressed by a page id and a session id. Files are
 * added from a stream, read back, listed or removed, and the session is then either committed with
 * the acting user and optional metadata or discarded. Reading comes in two forms: one copies into
 * a caller's stream, and the other returns a nullable pair of stream and file.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.App.Upload
{
    public interface IUploadService
    {
        Task<IUploadFile> AddFileToSession(string pageId, string sessionId, string fileName, Stream source, CancellationToken cancellationToken = default);

        Task<IUploadFile> RemoveFileFromSession(string pageId, string sessionId, string name, CancellationToken cancellationToken = default);

        Task<IUploadFile> ReadFileFromSession(string pageId, string sessionId, string name, Stream target, CancellationToken cancellationToken = default);

        Task<(Stream data, IUploadFile file)?> ReadFileFromSession(string pageId, 
            string sessionId, string name, CancellationToken cancellationToken = default);

        Task<bool> CommitSession(string pageId, string sessionId, IPrincipal user, IMetadataCollection metadata = null, CancellationToken cancellationToken = default);

        Task<IUploadSession> CreateSession(string pageId, string sessionName, bool skipIfExists = false);

        Task<IEnumerable<IUploadFile>> GetSessionFiles(string pageId, string sessionId);

        Task<bool> DiscardSession(string pageId, string sessionId);
    }
}
