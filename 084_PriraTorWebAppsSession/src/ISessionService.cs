/*
 * Looks up sessions by token or user id, starts a session for a principal, and invalidates one by
 * token.
 */
using System.Security.Principal;

namespace PriraTor.WebApps.Session
{
  public interface ISessionService
  {
      bool TryGet(string token, out ISession session, bool enforceUser = true);

      bool TryGetFromUser(string userId, out ISession session);

      ISession Initiate(IPrincipal user, string sessionIdOverride = null);

      bool Invalidate(string token);
  }
}
