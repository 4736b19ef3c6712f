/*
 * Finds the current request's session by reading the session cookie from the ambient HttpContext
 * and resolving that token through the session service. The result is cached on the accessor
 * instance for later reads.
 */
using Microsoft.AspNetCore.Http;

namespace PriraTor.WebApps.Session
{
    public class ContextSessionAccessor : ISessionAccessor
    {
        private readonly IHttpContextAccessor _accessor;
        private readonly ISessionService _sessionService;

        private ISession _session;

        public ContextSessionAccessor(IHttpContextAccessor accessor, ISessionService sessionService)
        {
            _accessor = accessor;
            _sessionService = sessionService;
        }

        /// <summary>
        /// Only a non-null session stays cached. If no session is found, ??= calls getSession again
        /// on every later access.
        /// </summary>
        public ISession Session => _session ??= getSession();

        private ISession getSession()
        {
            // A null accessor or an absent HttpContext gives a null context, which GetSessionId
            // turns into a null id.
            var context = _accessor?.HttpContext;
            var sessionId = context.GetSessionId();

            if (sessionId == null)
            {
                return null;
            }

            // Passes true for enforceUser. A failed lookup yields null rather than throwing.
            return _sessionService.TryGet(sessionId, out var session, true) ? session : null;
        }
    }
}
