/*
 * Copies a TRIM.SDK security caveat's name and uri into a plain object, returning null for null;
 * CommonFunctions.JoinSecurityCaveats joins arrays of these by Name.
 */
using System;
using TRIM.SDK;

namespace PriraTor.Connectors.TrimNet.Library
{
    public class SecurityCaveatInfo
    {
        internal static SecurityCaveatInfo? FromSecurityCaveat(TRIM.SDK.SecurityCaveat? security_caveat)
        {
            if (security_caveat == null)
            {
                return null;
            }

            var security_caveat_info = new SecurityCaveatInfo
            {
                Name = security_caveat.Name,
                Uri = security_caveat.Uri.Value,
            };

            return security_caveat_info;
        }

        public string Name { get; set; }

        public long Uri { get; set; }
    }
}
