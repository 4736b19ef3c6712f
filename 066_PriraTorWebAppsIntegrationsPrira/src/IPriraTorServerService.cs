/*
 * Contract for managing stored server instances and pools and for talking to a server's routes and
 * document queues. Instances are kept by id and can be listed, created, updated and removed.
 * Routes and queues can be listed either for a stored instance id or for a raw address with its
 * own SSL and authentication settings. Files go to a route or a document queue through a stored
 * instance id.
 */
namespace PriraTor.WebApps.Integrations.PriraTor;

using System.IO.Abstractions;

public interface IPriraTorServerService
{
    IEnumerable<Instance> GetInstances();
    Task<Instance> GetInstance(Guid id);
    Task<IEnumerable<Pool>> GetPools(CancellationToken cancellationToken = default);
    Task<Pool> GetPool(Guid id, CancellationToken cancellationToken = default);
    Task RemoveInstance(Guid id);
    Task UpdateInstance(Guid id, Instance instance);
    Task<Guid> CreateInstance(Instance instance);
    Task<IEnumerable<Route>> GetRoutes(Guid instanceId, CancellationToken cancellationToken);
    /// <summary>
    /// Takes the address, SSL setting and authentication directly instead of a stored instance id.
    /// </summary>
    Task<IEnumerable<Route>> GetRoutes(Uri address, bool ignoreSslErrors = false, CancellationToken cancellationToken = default, AuthenticationBase authentication = null);
    Task UploadToRoute(Guid instanceId, Guid routeId, IFileInfo[] files, CancellationToken cancellationToken);
    Task<IEnumerable<DocumentQueue>> GetQueues(Uri address, bool ignoreSslErrors = false, CancellationToken cancellationToken = default, AuthenticationBase authentication = null);
    Task<IEnumerable<DocumentQueue>> GetQueues(Guid instanceId, CancellationToken cancellationToken);
    Task UploadToDocumentQueue(Guid instanceId,
        Guid documentQueueId,
        IFileInfo[] files,
        CancellationToken cancellationToken,
        string subjectName = null);
}
