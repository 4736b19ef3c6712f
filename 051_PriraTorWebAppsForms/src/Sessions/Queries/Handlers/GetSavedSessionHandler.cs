/*
 * Stores an injected session service and page locator in read-only fields. The class shown
 * declares no other members that use them.
 */
using PriraTor.WebApps.Administration.Pages;

namespace PriraTor.WebApps.Forms.Sessions.Queries.Handlers;

public class GetSavedSessionHandler
{
    private readonly ISessionService _sessionService;
    private readonly IPageLocator _pageLocator;

    public GetSavedSessionHandler(ISessionService sessionService, IPageLocator pageLocator)
    {
        _sessionService = sessionService;
        _pageLocator = pageLocator;
    }
}
