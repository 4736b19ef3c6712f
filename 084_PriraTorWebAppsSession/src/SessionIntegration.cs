/*
 * Holds one integration's state within a session: its fixed id plus credentials, authentication
 * options and client authorisation. Each of the three is read and replaced under a per-instance
 * lock, so concurrent requests sharing the session always see a whole reference. Instances are
 * created and stored by Session.GetOrCreateIntegration.
 */
using System;

namespace PriraTor.WebApps.Session
{
  public class SessionIntegration
  {
      /// <summary>
      /// Separate from the owning Session's lock. It guards only reference swaps, not the contents
      /// of the objects held.
      /// </summary>
      private readonly object _syncObject = new object();

      private ISessionIntegrationAuthenticationOptions _authenticationOptions;
      private ISessionIntegrationClientAuthorisation _clientAuthorisation;
      private SessionIntegrationCredentials _credentials;

      public SessionIntegration(Guid integrationId)
      {
          IntegrationId = integrationId;
      }

      /// <summary>
      /// Set once in the constructor and matches the dictionary key in the owning Session.
      /// </summary>
      public Guid IntegrationId { get; }

      public SessionIntegrationCredentials Credentials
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

      public ISessionIntegrationAuthenticationOptions AuthenticationOptions
      {
          get
          {
              lock (_syncObject) return _authenticationOptions;
          }
          set
          {
              lock (_syncObject) _authenticationOptions = value;
          }
      }

      public ISessionIntegrationClientAuthorisation ClientAuthorisation
      {
          get
          {
              lock (_syncObject) return _clientAuthorisation;
          }
          set
          {
              lock (_syncObject) _clientAuthorisation = value;
          }
      }
  }
}
