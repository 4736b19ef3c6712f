using System;
using System.Security.Cryptography;
using System.Text;


namespace PriraTor.AuthorityServer.Settings
{
  /// <summary>
  /// Utility methods for encrypting / decrypting settings using AES.
  /// </summary>
  static class RijndaelEncryption
  {
    /// <summary>
    /// Every setting is encrypted and decrypted with this one fixed 32-byte key, so changing it
    /// makes every stored encrypted setting read back as an empty string.
    /// </summary>
    private static readonly byte[] BYTES_32 = Encoding.ASCII.GetBytes("REPLACE_WITH_32_CHARACTER_KEY___");
    // Size of the length used to hold the initialisation vector in the encrypted payload
    private static readonly int SHORT_SIZE = sizeof(short);

    /// <summary>
    /// Encrypts a setting using AES encryption and returns the encrypted payload encoded as Base64.
    /// </summary>
    /// <remarks>
    /// Will store the length of the initialisation vector as a signed 16-bit integer at the start of the payload.
    /// </remarks>
    /// <param name="plaintext">The plaintext data to encrypt.</param>
    /// <returns>The encrypted data encoded as a Base64 string.</returns>
    public static string EncryptSetting(string plaintext)
    {
      // Any failure, including a null plaintext, yields an empty string rather than an exception.
      try
      {
        byte[] plaintext_as_bytes = Encoding.UTF8.GetBytes(plaintext);
        RijndaelManaged rijndael_managed;
        // A new RijndaelManaged instance makes a fresh random IV, so encrypting the same text
        // twice gives different payloads; the IV has to travel with the ciphertext.
        byte[] encrypted_bytes = (rijndael_managed = new RijndaelManaged()).CreateEncryptor(BYTES_32, rijndael_managed.IV).TransformFinalBlock(plaintext_as_bytes, 0, plaintext_as_bytes.Length);
        // The payload layout is [IV length as a 2-byte short][IV][ciphertext]; with the default
        // 16-byte IV and 16 bytes of ciphertext, that is 2 + 16 + 16 = 34 bytes.
        byte[] result = new byte[SHORT_SIZE + rijndael_managed.IV.Length + encrypted_bytes.Length];
        // BitConverter uses the machine's byte order, and DecryptSetting reads the length back
        // with the same convention.
        BitConverter.GetBytes(Convert.ToInt16(rijndael_managed.IV.Length)).CopyTo(result, 0);
        rijndael_managed.IV.CopyTo(result, SHORT_SIZE);
        encrypted_bytes.CopyTo(result, rijndael_managed.IV.Length + SHORT_SIZE);
        return Convert.ToBase64String(result);
      }
      catch
      {
        return "";
      }
    }

    /// <summary>
    /// Decrypts a setting that has been encrypted using AES encryption and returns the plain text.
    /// </summary>
    /// <param name="ciphertext">The encrypted data encoded as a Base64 string.</param>
    /// <returns>The plaintext data.</returns>
    public static string DecryptSetting(string ciphertext)
    {
      // Bad Base64, a wrong key or corrupt padding all yield an empty string, so a caller cannot
      // tell a decryption failure from a stored empty value.
      try
      {
        byte[] ciphertext_as_bytes = Convert.FromBase64String(ciphertext);
        RijndaelManaged rijndael_managed = new RijndaelManaged();
        short length_of_iv = BitConverter.ToInt16(ciphertext_as_bytes, 0);
        // This check stops an IV length that runs past the end of the buffer; a negative length
        // still throws when the array is allocated and is caught below.
        if (length_of_iv > ciphertext_as_bytes.Length - SHORT_SIZE)
          return "";

        byte[] iv_bytes = new byte[length_of_iv];
        Array.Copy(ciphertext_as_bytes, SHORT_SIZE, iv_bytes, 0, length_of_iv);
        // The ciphertext starts right after the length prefix and the IV, and its length is
        // whatever remains of the buffer.
        byte[] decrypted_bytes = rijndael_managed.CreateDecryptor(BYTES_32, iv_bytes).TransformFinalBlock(ciphertext_as_bytes, SHORT_SIZE + length_of_iv, ciphertext_as_bytes.Length - (SHORT_SIZE + length_of_iv));
        return Encoding.UTF8.GetString(decrypted_bytes);
      }
      catch
      {
        return "";
      }
    }
  }
}
