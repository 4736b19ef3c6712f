/*
 * Holds one directory entry's attribute values by name, matched case-insensitively;
 * GetPropertyValue returns "" for absent attributes so formatted columns keep their positions.
 */
namespace PriraTor.Connectors.Ldap.Library
{
    internal class LdapSearchResult
    {
        public LdapSearchResult()
        {
            Properties = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
        }

        public Dictionary<string, string> Properties { get; }

        public string GetPropertyValue(string property)
        {
            if (Properties.ContainsKey(property))
            {
                return Properties[property];
            }

            return "";
        }
    }
}
