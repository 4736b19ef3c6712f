// Missing from the shipped part: written for the build from its callers.
using System;
using System.IO;
using System.Security.Cryptography;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// AES-CBC with PKCS#7 padding over a string's or a stream's data, as PDF's AESV2/AESV3 crypt
    /// filters store it: encrypting puts the initialization vector in front of the cipher text;
    /// decrypting takes the vector from the caller and the cipher text after it. Data is fed in
    /// pieces (SortCommand) and finished by BatchBuildIcon; the output comes whole at the end.
    /// </summary>
    public partial class FormSettings
    {
        private readonly bool forEncryption;
        private readonly byte[] key;
        private readonly byte[] iv;
        private readonly MemoryStream pending = new MemoryStream();

        internal FormSettings(bool forEncryption, byte[] key, byte[] iv)
        {
            this.forEncryption = forEncryption;
            this.key = key;
            this.iv = iv;
        }

        internal byte[] ExtractProcess(byte[] data)
        {
            SortCommand(data, 0, data.Length);
            return BatchBuildIcon();
        }

        internal byte[] SortCommand(byte[] data, int offset, int count)
        {
            pending.Write(data, offset, count);
            return null;
        }

        internal byte[] BatchBuildIcon()
        {
            byte[] data = pending.ToArray();
            pending.SetLength(0);
            using Aes aes = Aes.Create();
            aes.Key = key;
            if (forEncryption)
            {
                byte[] cipher = aes.EncryptCbc(data, iv, PaddingMode.PKCS7);
                byte[] result = new byte[iv.Length + cipher.Length];
                Buffer.BlockCopy(iv, 0, result, 0, iv.Length);
                Buffer.BlockCopy(cipher, 0, result, iv.Length, cipher.Length);
                return result;
            }

            // A trailing partial block cannot be decrypted and is dropped; padding that is not
            // valid PKCS#7 is kept as data.
            int whole = data.Length - data.Length % 16;
            byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(data, 0, whole), iv, PaddingMode.None);
            int pad = plain.Length > 0 ? plain[plain.Length - 1] : 0;
            if (pad >= 1 && pad <= 16 && pad <= plain.Length)
            {
                bool valid = true;
                for (int i = plain.Length - pad; i < plain.Length; i++)
                    valid &= plain[i] == pad;
                if (valid)
                    Array.Resize(ref plain, plain.Length - pad);
            }
            return plain;
        }
    }
}
