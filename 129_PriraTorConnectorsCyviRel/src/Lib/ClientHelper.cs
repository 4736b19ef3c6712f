/*
 * Connects to a vault in two stages. First it builds a web service client, posts the credentials
 * to obtain a server-level authentication token and sets that token on the client. It then uses
 * the token to read the list of online vaults and picks the one whose name matches, ignoring case.
 * Finally it replaces the client's authentication with the vault's own and wraps the client and a
 * ClientSession in a ClientWrapper. Failures never throw: each stage logs, sets error_message and
 * returns false.
 */
using Microsoft.Extensions.Logging;

using CyviRel.WebApi;
using CyviRel.WebApi.Models;
using PriraTor.CyviRel.WebApi;

namespace PriraTor.Connectors.CyviRel.Lib
{
   internal static class ClientHelper
   {
      #region Connections

      /// <summary>
      /// Create and connect to the specified vault.
      /// </summary>
      public static bool ConnectToVault(
         ILogger logger,
         Uri endpoint_uri,
         MFAuthType authentication_type,
         string username,
         string password,
         string vault_name,
         bool ignore_ssl_certificate_errors,
         out ClientWrapper? client_wrapper,
         out string? error_message)
      {
         // The out parameters are set before anything else, so every return path leaves them
         // defined, and client_wrapper stays null on any failure.
         client_wrapper = null;
         error_message = null;

         try
         {
            // --------------------------------------------------
            //  Create CyviRelClient and connect to server
            // --------------------------------------------------
            if (ConnectToServer(
               logger,
               endpoint_uri: endpoint_uri,
               authentication_type: authentication_type,
               username: username,
               password: password,
               ignore_ssl_certificate_errors: ignore_ssl_certificate_errors,
               client: out var mfws_client,
               error_message: out error_message) == false)
            {
               // error_message has already been filled by ConnectToServer through its out
               // argument, so it is passed back unchanged.
               return false;
            }

            // --------------------------------------------------
            //  Get vaults list (using multi-vault client)
            // --------------------------------------------------
            logger.LogInformation("Getting vaults list");
            // This request only works because ConnectToServer set the server token on the client.
            // If several vaults differ only in letter case, FirstOrDefault keeps the first one.
            var vault = mfws_client
               .Get<Vault[]>("server/vaults?online")
               .FirstOrDefault(v => string.Equals(v.Name, vault_name, StringComparison.InvariantCultureIgnoreCase));
            // Null here means no online vault has a matching name, which includes the case of an
            // empty vault list.
            if (vault is null)
            {
               error_message = $"Could not find vault: Name='{vault_name}'";
               logger.LogWarning(error_message);
               return false;
            }
            logger.LogInformation($"Connected to vault: Name='{vault_name}', GUID={vault.GUID}");


            // --------------------------------------------------
            //  Create client references
            // --------------------------------------------------
            var client_session = new ClientSession(endpoint_uri, authentication_type, username, password, vault);
            // Swaps the server-level token set in ConnectToServer for the authentication carried
            // on the selected vault, so the wrapper starts from vault-level authentication.
            mfws_client.Authentication = client_session.Vault.Authentication;

            client_wrapper = new ClientWrapper(logger, mfws_client, client_session);

            return true;
         }
         catch (Exception ex)
         {
            // Any exception in either stage ends up here, is logged with its full text and is
            // turned into false plus a message prefixed "ConnectToVault Ex:".
            logger.LogWarning(ex, ex.ToString());
            error_message = $"ConnectToVault Ex: {ex.Message}";
            return false;
         }
      }

      /// <summary>
      /// Creates the client and authenticates it at server level only; no vault is chosen at this
      /// stage.
      /// </summary>
      private static bool ConnectToServer(
         ILogger logger,
         Uri endpoint_uri,
         MFAuthType authentication_type,
         string username,
         string password,
         bool ignore_ssl_certificate_errors,         
         out MfwsClient? client,
         out string? error_message)
      {
         client = null;
         error_message = null;

         try
         {
            // --------------------------------------------------
            //  Authorisation
            // --------------------------------------------------

            // https://www.m-files.com/cyvirel-rest-api-documentation/authentication/mf-auth/
            var auth = new Authentication();
            auth.Username = username;
            auth.Password = password;
            // WindowsUser is true only for SpecificWindowsUser; every other authentication type
            // sends the username and password with WindowsUser false.
            auth.WindowsUser = authentication_type == MFAuthType.SpecificWindowsUser;
            // Left null so the token request names no vault; the vault is chosen afterwards in
            // ConnectToVault.
            auth.VaultGuid = null;


            // --------------------------------------------------
            //  Connect to webservices (multi-vault interface)
            // --------------------------------------------------
            logger.LogInformation($"Creating M-Files Web Service client: Endpoint='{endpoint_uri}'");
            var factory = new MfwsClientFactory(logger);
            client = factory.Create(endpoint_uri, ignore_ssl_certificate_errors);   // server URL


            // --------------------------------------------------
            //  Authenticate
            // --------------------------------------------------
            logger.LogInformation($"Connecting to server: Username='{auth.Username}', AuthenticationType={authentication_type}");
            // The posted credentials return a wrapped string whose Value is the token, which later
            // requests such as the vault list rely on.
            var token = client.Post<PrimitiveType<string>>("server/authenticationtokens", auth).Value;
            client.Authentication = token;

            return true;
         }
         catch (Exception ex)
         {
            // If the factory succeeded but the token request failed, client is already assigned
            // even though false is returned.
            logger.LogWarning(ex, ex.ToString());
            error_message = $"ConnectToServer Ex: {ex.Message}";
            return false;
         }
      }

      #endregion
   }
}
