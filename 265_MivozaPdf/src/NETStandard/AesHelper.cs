// Missing from the shipped part: written for the build from its callers.
using System;
using System.Security.Cryptography;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// AES in CBC mode, one 16-byte block per Transform call, without padding: each block chains
    /// on the one before it (the vector given to Initialize starts the chain).
    /// </summary>
    public partial class AesHelper
    {
        private Aes aes;
        private bool forEncryption;
        private byte[] chain;

        internal void Initialize(bool forEncryption, byte[] iv, byte[] key)
        {
            aes?.Dispose();
            aes = Aes.Create();
            aes.Key = key;
            this.forEncryption = forEncryption;
            chain = (byte[])iv.Clone();
        }

        internal void Transform(byte[] input, int inputOffset, byte[] output, int outputOffset)
        {
            byte[] block = new byte[16];
            Buffer.BlockCopy(input, inputOffset, block, 0, 16);
            if (forEncryption)
            {
                for (int i = 0; i < 16; i++)
                    block[i] ^= chain[i];
                chain = aes.EncryptEcb(block, PaddingMode.None);
                Buffer.BlockCopy(chain, 0, output, outputOffset, 16);
            }
            else
            {
                byte[] plain = aes.DecryptEcb(block, PaddingMode.None);
                for (int i = 0; i < 16; i++)
                    output[outputOffset + i] = (byte)(plain[i] ^ chain[i]);
                chain = block;
            }
        }
    }
}
