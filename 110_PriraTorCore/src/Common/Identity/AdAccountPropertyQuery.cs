/*
 * Looks up one attribute of an Active Directory account. It binds to the given LDAP path with the
 * caller's user name and password, then searches under it for the entry whose sAMAccountName
 * equals that same user name. It returns the attribute's first value as a string. The user name is
 * escaped by EscapeFilterValue before it goes into the search filter. Every other outcome is
 * logged and ends in an empty string: no entry, no such attribute, or an exception such as a
 * rejected bind. So an empty return does not by itself say which case happened.
 */
using PriraTor.Primitives.Extensions;

namespace PriraTor.Core.Common.Identity
{
    public static class AdAccountPropertyQuery
    {
        public static string Execute(string user_name, string password, string dn_path, string property_name, Microsoft.Extensions.Logging.ILogger logger)
        {
            try
            {
                // Secure authentication binds with the supplied credentials, and that same
                // identity is then the one searched for. Bind or credential errors surface as
                // exceptions during the search and land in the catch below.
                using (System.DirectoryServices.DirectoryEntry entry = new System.DirectoryServices.DirectoryEntry(dn_path, user_name, password, System.DirectoryServices.AuthenticationTypes.Secure))
                {
                    using (System.DirectoryServices.DirectorySearcher searcher = new System.DirectoryServices.DirectorySearcher(entry))
                    {
                        searcher.Filter = "(sAMAccountName=" + EscapeFilterValue(user_name) + ")";
                        // Only the requested property is loaded, and Contains below then tells
                        // whether the found entry actually has a value for it.
                        searcher.PropertiesToLoad.Add(property_name);
                        Microsoft.Extensions.Logging.LoggerExtensions.LogInformation(logger, $"Searching LDAP: Path='{dn_path}' Filter='{searcher.Filter}'");
                        System.DirectoryServices.SearchResult result = searcher.FindOne();

                        if (result is { })
                        {
                            if (result.Properties.Contains(property_name))
                            {
                                Microsoft.Extensions.Logging.LoggerExtensions.LogDebug(logger, "Getting property '" + property_name + "'");
                                // A multi-valued attribute yields only its first value.
                                return result.Properties[property_name][0].ToString() ?? string.Empty;
                            }
                            else {
                                Microsoft.Extensions.Logging.LoggerExtensions.LogWarning(logger, "LDAP property '" + property_name + "' not found");
                            }
                        }
                        else {
                            Microsoft.Extensions.Logging.LoggerExtensions.LogWarning(logger, "No LDAP result found");
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Microsoft.Extensions.Logging.LoggerExtensions.LogError(logger, "{ex}", ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// Escapes the characters that carry meaning in an LDAP filter as a backslash plus two hex
        /// digits, e.g. a(b)* becomes a\28b\29\2a. Null or empty input returns an empty string.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value ?? string.Empty;
            }
            System.Text.StringBuilder builder = new System.Text.StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\':
                        builder.Append("\\5c");
                        break;
                    case '*':
                        builder.Append("\\2a");
                        break;
                    case '(':
                        builder.Append("\\28");
                        break;
                    case ')':
                        builder.Append("\\29");
                        break;
                    case '\0':
                        builder.Append("\\00");
                        break;
                    default:
                        builder.Append(c);
                        break;
                }
            }
            return builder.ToString();
        }
    }
}
