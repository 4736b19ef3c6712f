// Missing from the shipped part: written for the build from its callers.
using System;
using System.Security.Cryptography;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// A SHA-2 digest of the algorithm that the derived class names (the 256-bit security
    /// handler's iterated hash picks SHA-256, SHA-384 or SHA-512 by it).
    /// </summary>
    public partial class DigestBase
    {
        private readonly HashAlgorithmName algorithm;

        internal DigestBase(HashAlgorithmName algorithm)
        {
            this.algorithm = algorithm;
        }

        internal byte[] Hash(byte[] data, int offset, int count) => CryptographicOperations.HashData(algorithm, new ReadOnlySpan<byte>(data, offset, count));
    }
}
