/*
 * Immutable username and password for one integration. Change them by assigning a new instance to
 * SessionIntegration.Credentials.
 */
namespace PriraTor.WebApps.Session
{
  public class SessionIntegrationCredentials
  {
      public SessionIntegrationCredentials(string username, string password)
      {
          Username = username;
          Password = password;
      }

      public string Username { get; }
      public string Password { get; }
  }
}
