namespace PriraTor.Connectors.Paydock.Library;

/// <summary>
/// The Paydock environments the connection setting offers. The setting is free-form (ReadWriteSetup), so besides the
/// named environments it takes the API's base address itself (e.g. a local test service).
/// </summary>
public static class EnvironmentTypes
{
  public const string SANDBOX = "Sandbox";

  public const string PRODUCTION = "Production";

  public static readonly string[] ENVIRONMENTS = [SANDBOX, PRODUCTION];

  /// <summary>The API base address of the named environment, or the absolute address given; anything else throws.</summary>
  public static Uri Parse(string value)
  {
    if (string.Equals(value, SANDBOX, StringComparison.OrdinalIgnoreCase))
    {
      return new Uri("https://api-sandbox.paydock.com/");
    }

    if (string.Equals(value, PRODUCTION, StringComparison.OrdinalIgnoreCase))
    {
      return new Uri("https://api.paydock.com/");
    }

    if (Uri.TryCreate(value, UriKind.Absolute, out var address) && (address.Scheme == Uri.UriSchemeHttp || address.Scheme == Uri.UriSchemeHttps))
    {
      return address;
    }

    throw new ArgumentException($"Unknown Paydock Environment '{value}'.");
  }
}
