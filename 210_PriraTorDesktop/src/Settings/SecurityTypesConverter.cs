/*
 * Maps EmailSecurityTypes values to three fixed display strings and back, and builds a name list
 * covering every enum value.
 */
using PriraTor.Configuration.Models;
using System;
using System.Linq;

namespace PriraTor.Desktop.Settings
{
    internal static class SecurityTypesConverter
    {
        private const string SECURITY_NONE = "None";
        private const string SECURITY_EXPLICIT = "Explicit SSL/TLS";
        private const string SECURITY_IMPLICIT = "Implicit SSL/TLS";

        internal static EmailSecurityTypes ConvertFromName(string value)
        {
            switch (value)
            {
                case SECURITY_NONE:
                    return EmailSecurityTypes.None;
                case SECURITY_EXPLICIT:
                    return EmailSecurityTypes.Explicit;
                case SECURITY_IMPLICIT:
                    return EmailSecurityTypes.Implicit;
            }

            // Only the three exact, case-sensitive strings that ConvertToName produces are
            // accepted; any other text, including null, ends here with an exception.
            throw new Exception("Invalid security type name - " + value);
        }

        internal static string ConvertToName(EmailSecurityTypes value)
        {
            switch (value)
            {
                case EmailSecurityTypes.None:
                    return SECURITY_NONE;
                case EmailSecurityTypes.Explicit:
                    return SECURITY_EXPLICIT;
                case EmailSecurityTypes.Implicit:
                    return SECURITY_IMPLICIT;
            }

            // An enum value matching no case, such as a cast integer, falls back to "None", so
            // this method never throws.
            return SECURITY_NONE;
        }

        internal static string[] GetNames()
        {
            var enumerable = Enum.GetValues(typeof(EmailSecurityTypes)).Cast<EmailSecurityTypes>();

            // The names come out in the order Enum.GetValues returns, which is sorted by
            // underlying value. Any enum member beyond the three handled cases would show up as a
            // second "None".
            return enumerable.Select(security_type => ConvertToName(security_type)).ToArray();
        }
    }
}
