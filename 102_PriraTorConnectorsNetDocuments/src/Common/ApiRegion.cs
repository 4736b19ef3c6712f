namespace PriraTor.Connectors.NetDocuments.Common;

/// <summary>
/// A NetDocuments data centre the connector talks to: its name as users pick it, the API's base address and the
/// client credentials registered for it (null where none are built in).
/// </summary>
internal sealed class ApiRegion
{
  public required string Name { get; init; }

  public required Uri BaseAddress { get; init; }

  public string? ClientId { get; init; }

  public string? ClientSecret { get; init; }

  /// <summary>Whether the region comes with the connector's own client registration.</summary>
  public bool HasBuiltInAppRegistration => !string.IsNullOrEmpty(ClientId) && !string.IsNullOrEmpty(ClientSecret);
}
