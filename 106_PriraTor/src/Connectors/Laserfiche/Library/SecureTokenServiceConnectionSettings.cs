using System;

namespace PriraTor.Connectors.Laserfiche.Library
{
    /// <summary>The ticket server a secure token service sign-in gets its ticket from, and the identity it asks for.</summary>
    internal class SecureTokenServiceConnectionSettings
    {
        public string TicketServer { get; set; }

        public string IdentityProviderName { get; set; }

        public string OrganisationName { get; set; }

        public string Realm { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public bool UseSsl { get; set; }

        /// <summary>Names compare ignoring case, the password exactly; two missing settings are equal.</summary>
        public static bool AreEqual(SecureTokenServiceConnectionSettings a, SecureTokenServiceConnectionSettings b)
        {
            if (a == null || b == null)
            {
                return a == null && b == null;
            }
            return string.Equals(a.TicketServer, b.TicketServer, StringComparison.CurrentCultureIgnoreCase)
                && string.Equals(a.IdentityProviderName, b.IdentityProviderName, StringComparison.CurrentCultureIgnoreCase)
                && string.Equals(a.OrganisationName, b.OrganisationName, StringComparison.CurrentCultureIgnoreCase)
                && string.Equals(a.Realm, b.Realm, StringComparison.CurrentCultureIgnoreCase)
                && string.Equals(a.Username, b.Username, StringComparison.CurrentCultureIgnoreCase)
                && string.Equals(a.Password, b.Password, StringComparison.CurrentCulture)
                && a.UseSsl == b.UseSsl;
        }
    }
}
