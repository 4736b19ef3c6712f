/*
 * Holds, read-only after construction, the endpoint, authentication type, credentials and chosen
 * vault for one connection; ConnectToVault builds it once the vault is found.
 */
using CyviRel.WebApi.Models;

namespace PriraTor.Connectors.CyviRel.Lib
{
   internal class ClientSession
   {
      #region Constructors

      public ClientSession(
         Uri endpoint_uri,
         MFAuthType authentication_type,
         string username,
         string password,
         Vault? vault = null)
      {
         EndpointUri = endpoint_uri;
         AuthenticationType = authentication_type;
         Username = username;
         Password = password;
         // Vault is optional and stays null when the constructor is called without one.
         Vault = vault;
      }

      #endregion

      #region Properties

      public Uri EndpointUri
      {
         get;
      }

      public MFAuthType AuthenticationType
      {
         get;
      }

      public string Username
      {
         get;
      }

      public string Password
      {
         get;
      }

      public Vault? Vault
      {
         get;
      }

      #endregion
   }
}
