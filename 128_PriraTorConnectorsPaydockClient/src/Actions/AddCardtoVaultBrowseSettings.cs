namespace PriraTor.Connectors.Paydock.Client.Actions;

/// <param name="CardName">Card Name</param>
/// <param name="CardNumber">Card Number</param>
/// <param name="ExpiryDate">Expiry Date (MM/YY)</param>
/// <param name="ExpiryDateMonth">Expire Month</param>
/// <param name="ExpiryDateYear">Expire Year</param>
internal record AddCardtoVaultBrowseSettings
{
  /// <summary>
  /// Values after placeholder replacement and validation in LoadSettings.
  /// </summary>
  public string CardName { get; init; }
  public string CardNumber { get; init; }
  public string ExpiryDate { get; init; }
  public string ExpiryDateMonth { get; init; }
  public string ExpiryDateYear { get; init; }
}
