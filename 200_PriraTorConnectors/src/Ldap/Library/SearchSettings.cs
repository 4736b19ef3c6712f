// Missing from the shipped part: written for the build from its callers (the KFI browse, search and
// lookup actions fill it; LdapFunctions searches and formats by it).
using System.DirectoryServices;

namespace PriraTor.Connectors.Ldap.Library
{
    internal class SearchSettings
    {
        /* ldap filter */
        public string Filter { get; set; } = string.Empty;

        /* search scope */
        public SearchScope Scope { get; set; } = SearchScope.Subtree;

        /* maximum rows returned */
        public int MaxRows { get; set; }

        /* attributes shown to the user */
        public string[] DisplayColumns { get; set; } = [];

        /* attributes returned into the field */
        public string[] ReturnColumns { get; set; } = [];

        /* delimiter placed between returned columns */
        public string ColumnDelimiter { get; set; } = string.Empty;
    }
}
