// Missing from the shipped part: written for the build from its callers.
using System.Security.Cryptography;

namespace Mivoza.Pdf.NETStandard
{
    public partial class Sha256Digest : global::Mivoza.Pdf.NETStandard.DigestBase
    {
        internal Sha256Digest() : base(HashAlgorithmName.SHA256) { }

        internal byte[] Hash(byte[] data) => Hash(data, 0, data.Length);
    }
}
