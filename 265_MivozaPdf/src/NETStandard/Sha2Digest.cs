// Missing from the shipped part: written for the build from its callers.
using System;
using System.Security.Cryptography;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>SHA-384 or SHA-512, by the digest size in bits.</summary>
    public partial class Sha2Digest : global::Mivoza.Pdf.NETStandard.DigestBase
    {
        internal Sha2Digest(int bits) : base(bits switch
        {
            256 => HashAlgorithmName.SHA256,
            384 => HashAlgorithmName.SHA384,
            512 => HashAlgorithmName.SHA512,
            _ => throw new ArgumentOutOfRangeException(nameof(bits)),
        })
        {
        }
    }
}
