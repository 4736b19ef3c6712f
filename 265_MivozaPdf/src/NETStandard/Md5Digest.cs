// Missing from the shipped part: written for the build from its callers.
using System;
using System.Security.Cryptography;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// MD5 for the standard security handler's key derivation. Each call hashes its input alone,
    /// so Reset has no state to clear.
    /// </summary>
    public partial class Md5Digest
    {
        internal byte[] Hash(byte[] data) => MD5.HashData(data);

        internal byte[] Hash(byte[] data, int offset, int count) => MD5.HashData(new ReadOnlySpan<byte>(data, offset, count));

        internal void Reset() { }
    }
}
