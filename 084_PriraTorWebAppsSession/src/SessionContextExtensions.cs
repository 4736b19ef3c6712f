/*
 * Writes, deletes and reads the session token in a cookie named by Session.SessionKey. This ties
 * an HttpContext to a stored session.
 */
using Microsoft.AspNetCore.Http;
using System;

namespace PriraTor.WebApps.Session
{
  public static class SessionContextExtensions
  {
      public static void SetSessionId(this HttpContext context, ISession session)
      {
          // The cookie expires one day from now. HttpOnly hides it from page script, and Lax
          // withholds it from cross-site subrequests.
          context.Response.Cookies.Append(Session.SessionKey, session.Token,
              new CookieOptions
              {
                  Expires = DateTime.UtcNow + TimeSpan.FromDays(1),
                  HttpOnly = true,
                  SameSite = SameSiteMode.Lax
              }
          );
      }

      public static void ClearSessionId(this HttpContext context)
      {
          // Default options apply, so no path or domain beyond the defaults is set for the
          // deletion.
          context.Response.Cookies.Delete(Session.SessionKey, new CookieOptions());
      }

      public static string GetSessionId(this HttpContext context)
      {
          // A null context yields null, which ContextSessionAccessor reaches when there is no
          // current request.
          if (context == null)
          {
              return null;
          }

          return context.Request.Cookies.TryGetValue(Session.SessionKey, out string token) ? token : null;
      }
  }
}
