namespace PriraTor.WebApps.Encryption
{
    /// <summary>
    /// Encrypts secrets kept in the settings file (passwords, client secrets, connection strings)
    /// and decrypts them for use.
    /// </summary>
    public interface IEncryptionHelper
    {
        string Encrypt(string value);

        string Decrypt(string value);
    }
}
