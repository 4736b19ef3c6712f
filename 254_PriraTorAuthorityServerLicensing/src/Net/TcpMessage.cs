// Written for the build: writes and reads the parameter lists of the licence server's text
// protocol. Values are quoted and comma separated; the client details are the first five values
// (computer, domain, user, connected since, last check), as LicenseServer.GetOptionalParameters
// expects.
using System.Globalization;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Licensing.Net;
using PriraTor.Primitives.Extensions;

namespace PriraTor.AuthorityServer.Licensing
{
  internal static class TcpMessage
  {
    public static string Quote(string value) => "\"" + (value ?? string.Empty).Replace("\"", "\"\"") + "\"";

    public static string[] Split(string parameters) =>
      string.IsNullOrEmpty(parameters)
        ? Array.Empty<string>()
        : parameters.SplitExtended(",", true, -1, StringComparison.CurrentCulture, '"').ToArray();

    public static string WriteClientDetails(LicensingRequestModel client_details) =>
      string.Join(",",
        Quote(client_details.ComputerName),
        Quote(client_details.DomainName),
        Quote(client_details.UserName),
        Quote(client_details.ConnectedSince.ToString("o", CultureInfo.InvariantCulture)),
        Quote(client_details.LastCheck.ToString("o", CultureInfo.InvariantCulture)));

    public static ClientDetails ReadClientDetails(string parameters)
    {
      var values = Split(parameters);
      string value(int index) => index < values.Length ? values[index] : string.Empty;
      DateTimeOffset date(int index) =>
        DateTimeOffset.TryParse(value(index), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var parsed) ? parsed : DateTimeOffset.MinValue;

      return new ClientDetails
      {
        ComputerName = value(0),
        DomainName = value(1),
        UserName = value(2),
        ConnectedSince = date(3),
        LastCheck = date(4),
      };
    }

    public static string WriteLicenseKey(LicenseKey license_key) =>
      Quote(license_key.Text) + "," + Quote(license_key.ServerName);
  }
}
