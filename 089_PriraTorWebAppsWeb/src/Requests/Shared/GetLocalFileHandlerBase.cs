/*
 * Base MediatR handler for requests that always answer with one fixed file. Subclasses supply
 * Path, and Handle ignores the request, asks the file response factory for that path and returns
 * an already completed task.
 */
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Shared;

public abstract class GetLocalFileHandlerBase<TRequest> : IRequestHandler<TRequest, LocalFileResponse>
    where TRequest : IRequest<LocalFileResponse>
{
    private readonly ILocalFileResponseFactory _localFileResponseFactory;
    public abstract string Path { get; }

    public GetLocalFileHandlerBase(ILocalFileResponseFactory localFileResponseFactory)
    {
        _localFileResponseFactory = localFileResponseFactory;
    }

    public Task<LocalFileResponse> Handle(TRequest request, CancellationToken cancellationToken)
    {
        return Task.FromResult(_localFileResponseFactory.For(Path));
    }
}
