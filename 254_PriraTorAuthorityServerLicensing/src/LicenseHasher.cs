/*
 * Fingerprints license text by taking the string from HashUtil.CalculateHmacHash for the text and
 * SECRET, then removing every character that is not an ASCII letter or digit.
 */
namespace PriraTor.AuthorityServer.Licensing
{
    using System;
    using System.Security.Cryptography;
    using System.Text.RegularExpressions;
    using PriraTor.AuthorityServer.Utils;

    internal class LicenseHasher
    {
        private const string SECRET = "PLACEHOLDER_HMAC_SECRET";

        public string HashLicenseText(string license_text)
        {
            return Regex.Replace(HashUtil.CalculateHmacHash(license_text, SECRET), "[^a-z0-9]", String.Empty, RegexOptions.IgnoreCase);
        }
    }
}
