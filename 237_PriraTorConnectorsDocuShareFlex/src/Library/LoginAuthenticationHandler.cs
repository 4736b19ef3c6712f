using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using PriraTor.Connectors.DocuShare.Flex.Utils.Common;
using Microsoft.Extensions.Logging;


namespace PriraTor.Connectors.DocuShare.Flex.Library
{
   /// <summary>
   /// The login URI must be based on the URL of the XCM API, with v1/shadow/ appended.
   ///
   /// For example: https://<hostname>/<basepath>/xcm/v1/shadow/
   ///
   /// The login credentials separate the user name from the password by a colon character.
   /// The entire string is then base64 encoded and used in the HTTP 'Authorization' header as follows:
   ///
   /// 'Authorization: Basic {credentials}'
   /// </summary>
   internal class LoginAuthenticationHandler : AuthenticationHandler
   {
      private readonly XmlHttpClient _httpClient;
      private string _sessionToken;

      public string UserName { get; }

      public string Password { get; }

      public LoginAuthenticationHandler(Uri base_address, ILogger logger, string username, string password) : base(logger)
      {
         UserName = username;
         Password = password;

         // This client is rooted at the shadow login path. The sign-in below builds the header
         // locally, so this client sends no request.
         _httpClient = new XmlHttpClient(new Uri(base_address, "xcm/v1/shadow/"), logger);
      }

      /// <summary>
      /// Builds the Basic header the first time it is needed and whenever a 401 has cleared it.
      /// </summary>
      protected override void ProcessRequest(HttpRequestMessage request, CancellationToken cancellation_token)
      {
         if (_sessionToken == null)
         {
            Login();
         }

         // TryAddWithoutValidation adds the value as given, without parsing it as a typed header.
         request.Headers.TryAddWithoutValidation(AUTH_SYMBOL, _sessionToken);
      }

      protected override void ProcessResponse(
         HttpRequestMessage request,
         HttpResponseMessage response,
         CancellationToken cancellation_token,
         out bool retry
      )
      {
         retry = false;

         // If we have received an unauthorized response, then our token is
         // either invalid or expired, so let's start again.
         if (response.StatusCode == HttpStatusCode.Unauthorized)
         {
            Logger.LogInformation("Request was unauthorised, invalidating login");

            ClearSession();
            // The 401 clears the token so that the retry builds the header again from UserName and
            // Password.
            retry = true;
         }
      }

      // Log into DocuShare.
      public void Login()
      {
         Logger.LogInformation($"Attempting to login user '{UserName}'");

         // For example, user "a" with password "b" becomes "a:b", which encodes to "YTpi", giving
         // the header "Basic YTpi".
         var encoded_credentials = Utils.Common.Base64.Base64Encode($"{UserName}:{Password}");
         var session_token = $"Basic {encoded_credentials}";
         _sessionToken = session_token;
      }

      // Log out the logged in user.
      public void Logout()
      {
         // Only forgets the header locally; no request is sent to the server.
         ClearSession();
      }

      private void ClearSession()
      {
         _sessionToken = null;
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            _httpClient.Dispose();
         }

         base.Dispose(disposing);
      }
   }
}
