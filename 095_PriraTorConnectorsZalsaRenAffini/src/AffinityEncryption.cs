/*
 * DES-encrypts the first eight UTF-8 bytes of a string, after PadNull has NUL-padded it, and
 * returns that single block as 16 hexadecimal digits.
 */
using System.Security.Cryptography;
using System.Text;

namespace PriraTor.Connectors.ZalsaRen.Affinity.ApiClients
{
    public static class AffinityEncryption
    {
        public static string DESEncrypt(string splain_text, string skey)
        {
            // The key string must encode to exactly eight UTF-8 bytes to fit the 64-bit key size.
            byte[] bKey = new UTF8Encoding().GetBytes(skey);
            var des = new DESCryptoServiceProvider()
            {
                KeySize = 64,
                Key = bKey,
                Mode = CipherMode.ECB,
                Padding = PaddingMode.None
            };
            byte[] bPlain = new UTF8Encoding().GetBytes(PadNull(splain_text));
            // Only bytes 0 to 7 are encrypted, so later characters never change the result.
            string sEncrypted = BitConverter.ToString(des.CreateEncryptor().TransformFinalBlock(bPlain, 0, 8));
            return sEncrypted.Replace("-", "");
        }

        public static string PadNull(string str)
        {
            // Pads until the length exceeds 8, so "abc" gains six NUL characters.
            while (str.Length <= 8)
            {
                str += "\0";
            }

            return str;
        }
    }
}
