using PriraTor.Primitives.Extensions;

namespace PriraTor.Core.Common.Identity
{
    public static class LdapPathBuilder
    {
        public static string Build(string ldap_host, string base_dn)
        {
            ldap_host = ldap_host?.RemoveTrailing("/", System.StringComparison.Ordinal);
            return "LDAP://" + ldap_host + "/" + base_dn;
        }
    }
}
