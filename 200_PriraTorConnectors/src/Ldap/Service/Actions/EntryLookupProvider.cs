/*
 * Serves the LDAP lookup action. SettingDefinitions declares the filter, scope, row limit, column
 * lists and delimiter settings, and LookupValuesAsync reads them back by the same keys, runs
 * LdapFunctions.SearchLdap and turns each result into a display/return pair. The filter is used
 * exactly as configured, with no user input substituted into it. Any failure, whether in parsing
 * the settings or in the search, comes back as a ConnectorFailure result with a message rather
 * than as an exception.
 */
using PriraTor.Connectors.Ldap.Library;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Ldap.Service.Actions
{
    internal class EntryLookupProvider : ILookup
    {
        /// <summary>
        /// These keys tie each declared setting to the value read back in LookupValuesAsync, so a
        /// key changed in one place must be changed in the other.
        /// </summary>
        private const string SEARCH_FILTER = "SearchFilter";
        private const string SEARCH_SCOPE = "SearchScope";
        private const string MAX_ROWS = "MaxRows";
        private const string DISPLAY_COLUMNS = "DisplayColumns";
        private const string RETURN_COLUMNS = "ReturnColumns";
        private const string COLUMN_DELIMITER = "ColumnDelimiter";

        public bool SettingDefinitions(IContext context, ISettings lookup_settings)
        {
            lookup_settings.AddTextSetting(SEARCH_FILTER, "Filter", "LDAP Search Filter (e.g. (&(objectClass=Person)(uid=*)) returns all users, or (&(objectClass=Person)(uid=*)) to return users matching 'Search For' criteria)",
                                                  default_value: "(&(objectClass=Person)(uid=*))");

            // The choices come from SearchScopeNames, so the names offered are exactly the ones
            // ToSearchScope accepts.
            lookup_settings.AddListSetting(SEARCH_SCOPE, "Scope", "", "Subtree", SearchScopeNames.GetNames());

            lookup_settings.AddTextSetting(MAX_ROWS, "Max Rows", "Maximum number of search rows to return", TextBoxValidations.Number, "1000");

            lookup_settings.AddTextSetting(DISPLAY_COLUMNS, "Display Columns", "LDAP results columns to display (e,g, mail,cn,sn)", default_value: "mail,cn,sn");

            // The search requests the union of display and return columns, so a return column is
            // fetched even when it is not listed for display.
            lookup_settings.AddTextSetting(RETURN_COLUMNS, "Return Columns", "LDAP results columns to return (e,g, mail,cn,sn). Columns to be returned must appear in the Display Columns list.", 
                                                  default_value: "mail");

            lookup_settings.AddTextSetting(COLUMN_DELIMITER, "Column Delimiter", "Return columns using delimiter character(s) (e.g. ||)", default_value: "||");

            return true;
        }

        public async Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings, ClientAuthorisation? client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
        {
            try
            {
                /* parse connection settings */
                var ldap_settings = Connector.ParseConnectionSettings(connection_settings);

                /* parse search settings */
                var ldap_search_settings = new SearchSettings();
                ldap_search_settings.Filter = lookup_settings[SEARCH_FILTER].Value ?? string.Empty;
                // An unknown or missing scope name throws here, and the catch below reports it as
                // a ConnectorFailure.
                ldap_search_settings.Scope = SearchScopeNames.ToSearchScope(lookup_settings[SEARCH_SCOPE].Value);
                ldap_search_settings.MaxRows = lookup_settings[MAX_ROWS].ValueAsInt32(1000);
                // Splitting drops empty entries but does not trim them, so "mail,,cn" gives mail
                // and cn while "mail, cn" gives " cn".
                ldap_search_settings.DisplayColumns = lookup_settings[DISPLAY_COLUMNS].Value?.Split(',', StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>();
                ldap_search_settings.ReturnColumns = lookup_settings[RETURN_COLUMNS].Value?.Split(',', StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>();
                ldap_search_settings.ColumnDelimiter = lookup_settings[COLUMN_DELIMITER].Value ?? string.Empty;

                /* search ldap */
                if (LdapFunctions.SearchLdap(context.Logger, ldap_settings, ldap_search_settings, out var search_results, out var error_message))
                {
                    /* format search results */
                    context.Logger.LogDebug("Formatting search results");

                    // The list stays empty when nothing matches and is still returned with
                    // Success.
                    var display_list = new LookupValueList();

                    if (search_results != null)
                    {
                        foreach (var search_result in search_results)
                        {
                            // Both strings use the same delimiter: with display columns cn,mail,
                            // return column mail and "||", an entry with cn=ann and mail=ann@x
                            // gives display "ann||ann@x" and return "ann@x".
                            var display_value = LdapFunctions.FormatSearchResult(search_result, ldap_search_settings.DisplayColumns, ldap_search_settings.ColumnDelimiter);
                            var return_value = LdapFunctions.FormatSearchResult(search_result, ldap_search_settings.ReturnColumns, ldap_search_settings.ColumnDelimiter);

                            display_list.Add(display_value, return_value);
                        }
                    }

                    /* return success result */
                    return new LookupValuesResult(StatusCodes.Success, display_list);
                }
                else
                {
                    // The message from SearchLdap is logged and then passed back as the failure
                    // text.
                    context.Logger.LogWarning(error_message);

                    /* return connector failure result */
                    return new LookupValuesResult(StatusCodes.ConnectorFailure, error_message);
                }
            }
            catch (Exception error)
            {
                context.Logger.LogWarning(error, error.ToString());

                return new LookupValuesResult(StatusCodes.ConnectorFailure, error.Message);
            }
        }
    }
}
