namespace PriraTor.WebApps.Integrations.PriraTor;

using System.IO.Abstractions;

/// <summary>
/// Entry point for sending files to a target id, either through a route on an instance or pool, or
/// straight to an instance's document queue.
/// </summary>
public interface IPriraTorServerUploadFacade
{

    Task Upload(Guid targetId,
        TargetRoute route,
        IFileInfo[] files,
        CancellationToken cancellationToken);
    
    Task UploadToDocumentQueue(Guid targetId,
        Guid documentQueueId,
        IFileInfo[] files,
        CancellationToken cancellationToken,
        string subjectName = null);
}
