/*
 * Middleware that ensures each request has a session. When the context carries no session ID, it
 * initiates one for the current user and stores it on the context. It always calls the next
 * component afterwards.
 */
using PriraTor.WebApps.Session;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace PriraTor.WebApps.Web.Session;

public class NorvetraSessionMiddleware
{
    private readonly RequestDelegate _next;
    private readonly ISessionService _sessionService;

    public NorvetraSessionMiddleware(RequestDelegate next, ISessionService sessionService)
    {
        _next = next;
        _sessionService = sessionService;
    }

    public Task Invoke(HttpContext httpContext)
    {
        var sessionId = httpContext.GetSessionId();
        if (sessionId.IsNullOrEmpty())
        {
            // The user key comes from httpContext.User at this point, so placement relative to
            // authentication decides whether a user ID or the new token is used.
            var session = _sessionService.Initiate(httpContext.User);
            httpContext.SetSessionId(session);
        }

        return _next(httpContext);
    }
}

public static class NorvetraSessionExtensions
{
    public static IApplicationBuilder UseNorvetraSessionMiddleware(this IApplicationBuilder builder)
        => builder.UseMiddleware<NorvetraSessionMiddleware>();
}
