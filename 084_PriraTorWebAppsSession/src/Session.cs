/*
 * Holds one user's session state, shared across concurrent requests. Every mutable field is read
 * and written under a single per-instance lock. The token, creation time and principal are fixed
 * at construction. Per-integration state is kept in a dictionary, and Integrations hands out only
 * copies of it. Invalidate marks the session unusable and drops its credentials but keeps its
 * integrations.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;

namespace PriraTor.WebApps.Session
{
  public class Session : ISession
  {
      /// <summary>
      /// Cookie name under which SessionContextExtensions stores and reads the token.
      /// </summary>
      public const string SessionKey = "X-NORVETRA-SESSION";

      private readonly IDictionary<Guid, SessionIntegration> _integrations;
      /// <summary>
      /// Guards _isValid, _credentials, _host and the _integrations dictionary, which is not
      /// thread-safe on its own.
      /// </summary>
      private readonly object _syncObject = new object();

      private SessionCredentials _credentials;
      private string _host;
      private bool _isValid;

      public Session(IPrincipal principal, string token = null)
      {
          // Without a supplied token, a fresh Guid string becomes the token.
          Token = token ?? Guid.NewGuid().ToString();
          Principal = principal;
          // Uses local time, not UTC.
          Created = DateTime.Now;
          _isValid = true;
          _integrations = new Dictionary<Guid, SessionIntegration>();
      }

      public bool Valid
      {
          get
          {
              lock (_syncObject) return _isValid;
          }
          // Not part of ISession, so only code holding a Session can set this directly.
          set
          {
              lock (_syncObject) _isValid = value;
          }
      }

      public string Token { get; }
      public DateTime Created { get; }
      public IPrincipal Principal { get; }

      public SessionCredentials Credentials
      {
          get
          {
              lock (_syncObject) return _credentials;
          }
          set
          {
              lock (_syncObject) _credentials = value;
          }
      }

      /// <summary>
      /// Returns a snapshot copied under the lock, so enumeration is unaffected by concurrent
      /// additions from GetOrCreateIntegration.
      /// </summary>
      public IEnumerable<KeyValuePair<Guid, SessionIntegration>> Integrations
      {
          get
          {
              lock (_syncObject) return new List<KeyValuePair<Guid, SessionIntegration>>(_integrations);
          }
      }

      public bool TryGetIntegration(Guid integrationId, out SessionIntegration integration)
      {
          lock (_syncObject)
          {
              return _integrations.TryGetValue(integrationId, out integration);
          }
      }

      public SessionIntegration GetOrCreateIntegration(Guid integrationId)
      {
          // The lookup and the add happen under one lock, so two callers racing on the same id get
          // the same instance instead of one Add throwing on a duplicate key.
          lock (_syncObject)
          {
              if (_integrations.TryGetValue(integrationId, out var integration))
              {
                  return integration;
              }

              integration = new SessionIntegration(integrationId);
              _integrations.Add(integrationId, integration);

              return integration;
          }
      }

      public string Host
      {
          get
          {
              lock (_syncObject) return _host;
          }
          set
          {
              lock (_syncObject) _host = value;
          }
      }

      public void Invalidate()
      {
          // Each setter takes the lock separately. The two changes are not applied as one step.
          Valid = false;
          Credentials = null;
      }
  }
}
