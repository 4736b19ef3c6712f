/*
 * Holds the directory path, bind credentials and authentication type that LdapFunctions passes to
 * DirectoryEntry for each search.
 */
using System.DirectoryServices;

namespace PriraTor.Connectors.Ldap.Library
{
    internal class ConnectionSettings
    {
        /* ldap path */
        public string LdapPath { get; set; }

        /* authentication type */
        public AuthenticationTypes AuthenticationType { get; set; }

        /* username */
        public string Username { get; set; }

        /* password */
        public string Password { get; set; }
    }
}
