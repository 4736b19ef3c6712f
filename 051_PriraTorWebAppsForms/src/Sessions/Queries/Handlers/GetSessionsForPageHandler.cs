/*
 * Answers GetSessionsForPage by passing its page id and the cancellation token straight to the
 * session service. It returns that service's task unchanged, so no filtering or mapping happens
 * here.
 */
using MediatR;
using PriraTor.WebApps.Administration.Sessions;

namespace PriraTor.WebApps.Forms.Sessions.Queries.Handlers;

public class GetSessionsForPageHandler : IRequestHandler<GetSessionsForPage, IEnumerable<IFormSession>>
{
    private readonly ISessionService _sessionService;

    public GetSessionsForPageHandler(ISessionService sessionService)
    {
        _sessionService = sessionService;
    }

    public Task<IEnumerable<IFormSession>> Handle(GetSessionsForPage request, CancellationToken cancellationToken)
    {
        return _sessionService.GetSessions(request.PageId, cancellationToken);
    }
}
