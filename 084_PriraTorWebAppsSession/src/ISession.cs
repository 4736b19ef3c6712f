/*
 * Describes a user session: a fixed token, creation time and principal, a validity flag, mutable
 * credentials and host, and per-integration state objects keyed by integration id.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;

namespace PriraTor.WebApps.Session
{
  public interface ISession
  {
      bool Valid { get; }

      string Token { get; }

      DateTime Created { get; }

      IPrincipal Principal { get; }

      SessionCredentials Credentials { get; set; }

      IEnumerable<KeyValuePair<Guid, SessionIntegration>> Integrations { get; }

      string Host { get; set; }

      void Invalidate();

      bool TryGetIntegration(Guid integrationId, out SessionIntegration integration);

      /// <summary>
      /// Returns the existing integration for the id or adds a new one.
      /// </summary>
      SessionIntegration GetOrCreateIntegration(Guid integrationId);
  }
}
