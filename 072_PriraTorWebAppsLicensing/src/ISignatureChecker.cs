/*
 * Declares the check LicenseReader uses to test a license's signature against its re-serialized
 * XML.
 */
using System.IO;

namespace PriraTor.WebApps.Licensing
{
    public interface ISignatureChecker
    {
        /// <summary>
        /// SignatureChecker reads the whole stream and expects a Base64 signature.
        /// </summary>
        bool Verify(Stream data, string signature);
    }
}
