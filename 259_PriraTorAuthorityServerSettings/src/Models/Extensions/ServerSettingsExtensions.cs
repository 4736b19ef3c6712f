/*
 * Derives the web server scheme: a non-empty SslCertificateName selects "https", and a null or
 * empty one selects "http".
 */
namespace PriraTor.AuthorityServer.Settings.Models.Extensions
{
  public static class ServerSettingsExtensions
  {
    public static string WebServerScheme(this ServerSettings settings) => settings.WebServerUseHttps() ? "https" : "http";
    public static bool WebServerUseHttps(this ServerSettings settings) => !string.IsNullOrEmpty(settings.SslCertificateName);
  }
}
