using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing;

/// <summary>
/// Cancels the running indexing cleanup task; answers whether one was cancelled.
/// </summary>
public class CancelCleanupTaskRequest : IRequest<bool>
{
}
