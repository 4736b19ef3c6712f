using System;
using System.Security.Cryptography;
using System.Text;

namespace PriraTor.Settings.Serialisers.Json
{
    /// <summary>
    /// AES encryption of single setting values, laid out as the authority server's settings do it:
    /// Base64 of [IV length as a 16-bit integer][IV][cipher text]. The key is the same
    /// placeholder the authority server's settings ship with; a deployment replaces both.
    /// </summary>
    internal static class SettingEncryption
    {
        private static readonly byte[] KEY = Encoding.ASCII.GetBytes("REPLACE_WITH_32_CHARACTER_KEY___");

        public static string Encrypt(string plain_text)
        {
            using var aes = Aes.Create();
            aes.Key = KEY;
            aes.GenerateIV();
            var plain_bytes = Encoding.UTF8.GetBytes(plain_text);
            var cipher_bytes = aes.CreateEncryptor().TransformFinalBlock(plain_bytes, 0, plain_bytes.Length);

            var payload = new byte[sizeof(short) + aes.IV.Length + cipher_bytes.Length];
            BitConverter.GetBytes((short)aes.IV.Length).CopyTo(payload, 0);
            aes.IV.CopyTo(payload, sizeof(short));
            cipher_bytes.CopyTo(payload, sizeof(short) + aes.IV.Length);
            return Convert.ToBase64String(payload);
        }

        /// <summary>
        /// A value that is not such a payload (for example plain text from an older build) reads
        /// back as an empty string.
        /// </summary>
        public static string Decrypt(string cipher_text)
        {
            try
            {
                var payload = Convert.FromBase64String(cipher_text);
                var iv_length = BitConverter.ToInt16(payload, 0);
                if (iv_length <= 0 || iv_length > payload.Length - sizeof(short))
                {
                    return string.Empty;
                }

                using var aes = Aes.Create();
                aes.Key = KEY;
                aes.IV = payload.AsSpan(sizeof(short), iv_length).ToArray();
                var offset = sizeof(short) + iv_length;
                var plain_bytes = aes.CreateDecryptor().TransformFinalBlock(payload, offset, payload.Length - offset);
                return Encoding.UTF8.GetString(plain_bytes);
            }
            catch (Exception ex) when (ex is FormatException or CryptographicException or ArgumentException)
            {
                return string.Empty;
            }
        }
    }
}
