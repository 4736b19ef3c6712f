namespace PriraTor.Connectors.Paydock.Library;

/// <summary>The connection settings as the connector reads them (the secret key decrypted).</summary>
public class ConnectionSettings
{
  public Uri Environment { get; set; } = null!;

  public string GatewayId { get; set; } = string.Empty;

  public string PublicKey { get; set; } = string.Empty;

  public string? SecretKey { get; set; }
}
