/*
 * Runs LDAP searches through DirectoryServices and turns the results into delimited text.
 * SearchLdap normalises the filter and logs, then hands off to SearchLdapInternal, which binds
 * with the connection settings, pages through the matches and copies the requested attributes into
 * LdapSearchResult objects. Both layers catch exceptions and report them as a false return plus an
 * error message rather than throwing. The formatting methods join attribute values with column and
 * row delimiters, and EscapeSearchFilter hex-escapes special characters so user text can be placed
 * into a filter.
 */
using Microsoft.Extensions.Logging;
using System.DirectoryServices;
using System.Linq;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.Ldap.Library
{
    internal static class LdapFunctions
    {
        public static string BuildLdapPath(string ldap_host, string base_dn)
        {
            return $@"LDAP://{ldap_host?.TrimEnd('/')}/{base_dn}";
        }

        public static bool SearchLdap(ILogger logger, ConnectionSettings connection_settings, SearchSettings search_settings, out List<LdapSearchResult>? search_results, out string error_message)
        {
            var success = true;

            search_results = null;
            error_message = "";

            // The collapsed filter is written back into the caller's SearchSettings object, so
            // later reads of Filter see it; for example "(uid=**ann*)" becomes "(uid=*ann*)".
            try
            {
                /* reduce any repeating instances of * to just one instance */
                search_settings.Filter = Regex.Replace(search_settings.Filter ?? string.Empty, @"[*]+", "*");

                logger.LogInformation($"Executing LDAP Search: Path='{connection_settings.LdapPath}'; Filter='{search_settings.Filter}'; MaxItems={search_settings.MaxRows}");

                success = SearchLdapInternal(logger, connection_settings, search_settings, out search_results, out error_message);

                if (success && search_results is not null)
                {
                    logger.LogInformation($"Search returned {search_results.Count} items");
                }
            }
            catch (Exception error)
            {
                // Failures outside the inner search, such as a null settings object, end here and
                // return false with the bare exception message.
                logger.LogWarning(error, error.ToString());

                error_message = error.Message;
                success = false;
            }

            return success;
        }

        /// <summary>
        /// On failure, search_results keeps any rows added before the exception, so callers must
        /// check the return value before using them.
        /// </summary>
        private static bool SearchLdapInternal(ILogger logger, ConnectionSettings connection_settings, SearchSettings search_settings, out List<LdapSearchResult>? search_results, out string error_message)
        {
            var success = true;

            search_results = new List<LdapSearchResult>();
            error_message = "";

            try
            {
                using (var directory_entry = new DirectoryEntry(connection_settings.LdapPath, connection_settings.Username, connection_settings.Password, connection_settings.AuthenticationType))
                {
                    using (var directory_searcher = new DirectorySearcher(directory_entry))
                    {
                        directory_searcher.Filter = search_settings.Filter;
                        directory_searcher.SearchScope = search_settings.Scope;
                        directory_searcher.SizeLimit = search_settings.MaxRows;
                        directory_searcher.PageSize = 1000; /* to bypass default 1000 size limit which can occur if Size Limit above is set to a higher number */

                        // Each attribute is requested once, compared case-insensitively, so "mail"
                        // in both lists, or "Mail" and "mail", yields one entry; the result
                        // dictionary uses the same comparer, so the Add below never meets a
                        // duplicate key.
                        var properties = search_settings.DisplayColumns.Concat(search_settings.ReturnColumns).Distinct(StringComparer.CurrentCultureIgnoreCase);

                        using (var result_collection = directory_searcher.FindAll())
                        {
                            foreach (SearchResult search_result in result_collection)
                            {
                                var ldap_result = new LdapSearchResult();

                                foreach (var property in properties)
                                {
                                    // Attributes the entry lacks are skipped, and for a
                                    // multi-valued attribute only the first value is kept.
                                    if (search_result.Properties.Contains(property))
                                    {
                                        var value = search_result.Properties[property][0]?.ToString();

                                        ldap_result.Properties.Add(property, value);
                                    }
                                }

                                search_results.Add(ldap_result);
                            }
                        }
                    }
                }
            }
            catch (Exception error)
            {
                logger.LogWarning(error, error.ToString());

                // The message includes the exception type name as well as its text, and callers
                // pass it through as the failure text.
                error_message = $"Error in RunLDAPSearch: {error.GetType().Name}: {error.Message}";
                success = false;
            }

            return success;
        }

        public static string FormatSearchResult(LdapSearchResult search_result, IEnumerable<string> column_names, string column_delimiter)
        {
            // Columns missing from the result become empty strings, so positions stay aligned:
            // columns mail,cn with only mail set and delimiter "||" give "ann@x||".
            var values = column_names.Select(property => search_result.GetPropertyValue(property));

            return string.Join(column_delimiter, values);
        }

        public static string FormatSearchResults(IEnumerable<LdapSearchResult>? search_results, IEnumerable<string> column_names, string column_delimiter, string row_delimiter)
        {
            // Null or empty input gives ""; otherwise each result is formatted separately and the
            // rows are joined with the row delimiter.
            if (search_results is not null && search_results.Count() > 0)
            {
                return string.Join(row_delimiter, search_results.Select(i => FormatSearchResult(i, column_names, column_delimiter)));
            }

            return "";
        }

        /// <summary>
        /// Backslash, parentheses, NUL and slash each become a backslash plus two hex digits, and
        /// so does the asterisk unless exclude_wildcard is true; null gives "". Example: "a*(b)"
        /// gives "a\2a\28b\29", or "a*\28b\29" when wildcards are kept.
        /// </summary>
        public static string EscapeSearchFilter(string search_filter, bool exclude_wildcard = false)
        {
            var output_value = "";

            if (search_filter is not null)
            {
                for (var index = 0; index < search_filter.Length; ++index)
                {
                    switch (search_filter[index])
                    {
                        case '\\':
                            output_value += @"\5c";
                            break;
                        case '*':
                            output_value += exclude_wildcard ? $@"{search_filter[index]}" : @"\2a";
                            break;
                        case '(':
                            output_value += @"\28";
                            break;
                        case ')':
                            output_value += @"\29";
                            break;
                        case '\0':
                            output_value += @"\00";
                            break;
                        case '/':
                            output_value += @"\2f";
                            break;
                        default:
                            output_value += search_filter[index];
                            break;
                    }
                }
            }

            return output_value;
        }
    }
}
