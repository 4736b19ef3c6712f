/*
 * Reads the concurrent seat limit and the expiry date from license text, parsing it through
 * LicenseUtil with one DEValue instance created per reader.
 */
using PriraTor.Licensing.Core;
using System;

namespace PriraTor.AuthorityServer.Licensing
{
    public class LicenseReader : ILicenseReader
    {
        private readonly DEValue _deValue;
        
        public LicenseReader()
        {
            _deValue = new DEValue();
        }

        public int GetConcurrentLimit(string license_text)
        {
            // Yields 0 when no license is parsed from the text.
            return LicenseUtil.GetPriraTorLicense(_deValue, license_text)?.ConcurrentLimit ?? 0;
        }

        public DateTimeOffset? GetExpiryDate(string license_text)
        {
            var license = LicenseUtil.GetPriraTorLicense(_deValue, license_text);
            if (!license.IsExpiresDateSet())
            {
                return null;
            }
            return license.Expires;
        }
    }
}
