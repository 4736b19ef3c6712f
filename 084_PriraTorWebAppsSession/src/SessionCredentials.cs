/*
 * Mutable username and password pair attached to a session.
 */
namespace PriraTor.WebApps.Session
{
  public class SessionCredentials
  {
      public string Username { get; set; }
      public string Password { get; set; }
  }
}
