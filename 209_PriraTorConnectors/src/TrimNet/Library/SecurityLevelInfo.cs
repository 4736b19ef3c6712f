/*
 * Copies a TRIM.SDK security level's name and uri into a plain object; for null it returns null,
 * so callers must check before reading the fields.
 */
using System;
using TRIM.SDK;

namespace PriraTor.Connectors.TrimNet.Library
{
    public class SecurityLevelInfo
    {
        internal static SecurityLevelInfo? FromSecurityLevel(TRIM.SDK.SecurityLevel? security_level)
        {
            if (security_level == null)
            {
                return null;
            }

            var security_level_info = new SecurityLevelInfo
            {
                Name = security_level.Name,
                Uri = security_level.Uri.Value,
            };

            return security_level_info;
        }

        public string Name { get; set; }

        public long Uri { get; set; }
    }
}
