namespace PriraTor.Connectors.Paydock.Security;

/// <summary>
/// The stored-key encryption of the payment connectors: hands on to MerchantWarrior's (229) PasswordEncrypt, the one
/// copy, so a key stored by either connector reads the same.
/// </summary>
internal static class PasswordEncrypt
{
  public static string? EncryptPassword(string input_value) => MerchantWarrior.Security.PasswordEncrypt.EncryptPassword(input_value);

  public static string? DecryptPassword(string input_value) => MerchantWarrior.Security.PasswordEncrypt.DecryptPassword(input_value);
}
