/*
 * Serves the LDAP search action. SettingDefinitions declares the same settings as the lookup.
 * SearchNodesAsync escapes the value of the first query filter, wraps it in wildcards according to
 * its operator and substitutes it for <<SF>> in the configured filter. It then runs
 * LdapFunctions.SearchLdap and returns one node per entry, plus one string property per display
 * column. Failures in parsing, in the search or from an empty query come back as ConnectorFailure
 * results rather than exceptions.
 */
using PriraTor.Connectors.Ldap.Library;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Ldap.Service.Actions
{
    internal class EntrySearchProvider : ISearch
    {
        private const string ROW_DELIMITER = ";";

        /// <summary>
        /// Keys shared by SettingDefinitions and SearchNodesAsync; both must use the same names.
        /// </summary>
        private const string SEARCH_FILTER = "SearchFilter";
        private const string SEARCH_SCOPE = "SearchScope";
        private const string MAX_ROWS = "MaxRows";
        private const string DISPLAY_COLUMNS = "DisplayColumns";
        private const string RETURN_COLUMNS = "ReturnColumns";
        private const string COLUMN_DELIMITER = "ColumnDelimiter";

        public bool SettingDefinitions(IContext context, ISettings search_settings)
        {
            // The default filter has no <<SF>> placeholder, so until it is changed every search
            // returns the same entries whatever the user types.
            search_settings.AddTextSetting(SEARCH_FILTER, "Filter", "LDAP Search Filter (e.g. (&(objectClass=Person)(uid=*)) returns all users, or (&(objectClass=Person)(uid=<<SF>>)) to return users matching 'Search For' criteria)",
                                                  default_value: "(&(objectClass=Person)(uid=*))");

            search_settings.AddListSetting(SEARCH_SCOPE, "Scope", "", "Subtree", SearchScopeNames.GetNames());

            search_settings.AddTextSetting(MAX_ROWS, "Max Rows", "Maximum number of search rows to return", TextBoxValidations.Number, "1000");

            search_settings.AddTextSetting(DISPLAY_COLUMNS, "Display Columns", "LDAP results columns to display (e,g, mail,cn,sn)", default_value: "mail,cn,sn");

            search_settings.AddTextSetting(RETURN_COLUMNS, "Return Columns", "LDAP results columns to return (e,g, mail,cn,sn). Columns to be returned must appear in the Display Columns list.",
                                                  default_value: "mail");

            search_settings.AddTextSetting(COLUMN_DELIMITER, "Column Delimiter", "Return columns using delimiter character(s) (e.g. ||)", default_value: "||");

            return true;
        }

        /// <summary>
        /// Returns only a success status, with no search types.
        /// </summary>
        public async Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation? client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
        {
            return new GetSearchTypesResult(StatusCodes.Success);
        }

        public async Task<SearchNodesResult> SearchNodesAsync(IContext context, ISettings connection_settings, ClientAuthorisation? client_authorisation, ISettings search_settings, SearchQuery search_query, string parent_id, CancellationToken cancellation_token)
        {
            try
            {
                /* process search filter */
                var search_filter = search_query.Filters[0];

                // Only the first query filter is used, and Filters[0] throws when the query has
                // none. Escaping runs before wildcards are added, so an asterisk the user types
                // becomes \2a and matches literally; only the asterisks added for the operator act
                // as wildcards. Example: Contains with "ann(" gives "*ann\28*".
                var filter_value = LdapFunctions.EscapeSearchFilter(search_filter.Value);

                switch (search_filter.Operator)
                {
                    case FilterOperators.Contains:                          /* *value* "contains" */
                        filter_value = $"*{filter_value}*";
                        break;
                    case FilterOperators.StartsWith:                        /* value* "starts with"*/
                        filter_value = $"{filter_value}*";
                        break;
                    case FilterOperators.EndsWith:                          /* *value "ends with" */
                        filter_value = $"*{filter_value}";
                        break;
                    // Equal and any other operator leave the escaped value without wildcards, so
                    // it must match the whole attribute value.
                    case FilterOperators.Equal:                             /* value "is" */
                    default:
                        break;
                }

                /* parse connection settings */
                var ldap_settings = Connector.ParseConnectionSettings(connection_settings);

                /* parse search settings */
                var ldap_search_settings = new SearchSettings();
                // Every <<SF>> is replaced, and a filter without one ignores the query. Wildcards
                // can double up: "(uid=*<<SF>>*)" with Contains on "ann" gives "(uid=**ann**)",
                // which SearchLdap collapses to "(uid=*ann*)".
                ldap_search_settings.Filter = search_settings[SEARCH_FILTER].Value?.Replace("<<SF>>", filter_value) ?? string.Empty;
                // An unknown scope name throws and ends in the catch as a ConnectorFailure.
                ldap_search_settings.Scope = SearchScopeNames.ToSearchScope(search_settings[SEARCH_SCOPE].Value);
                ldap_search_settings.MaxRows = search_settings[MAX_ROWS].ValueAsInt32(1000);
                ldap_search_settings.DisplayColumns = search_settings[DISPLAY_COLUMNS].Value?.Split(',', StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>();
                ldap_search_settings.ReturnColumns = search_settings[RETURN_COLUMNS].Value?.Split(',', StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>();
                ldap_search_settings.ColumnDelimiter = search_settings[COLUMN_DELIMITER].Value ?? string.Empty;

                /* search ldap */
                if (LdapFunctions.SearchLdap(context.Logger, ldap_settings, ldap_search_settings, out var search_results, out var error_message))
                {
                    /* format search results */
                    context.Logger.LogDebug("Formatting search results");

                    var row_list = new SearchNodeList();

                    // One string-typed NodeProperty per display column, passing the column name
                    // for both name arguments; Select is deferred, so the list is built when the
                    // result enumerates it.
                    var properties = ldap_search_settings.DisplayColumns.Select(column => new NodeProperty(column, column, NodePropertyTypes.String));

                    if (search_results != null)
                    {
                        foreach (var search_result in search_results)
                        {
                            var search_node = new SearchNode();

                            // Id joins the return columns and Name joins the display columns with
                            // the column delimiter, missing values as empty strings, so an entry
                            // with no return attributes gets an Id of bare delimiters, or "" when
                            // there is a single return column.
                            search_node.Id = LdapFunctions.FormatSearchResult(search_result, ldap_search_settings.ReturnColumns, ldap_search_settings.ColumnDelimiter);
                            search_node.Name = LdapFunctions.FormatSearchResult(search_result, ldap_search_settings.DisplayColumns, ldap_search_settings.ColumnDelimiter);
                            search_node.Properties = new Dictionary<string, string>();

                            // This Distinct is case-sensitive, unlike the attribute list in the
                            // search, but the node dictionary is case-sensitive too, so "Mail" and
                            // "mail" both become keys holding the same value instead of colliding;
                            // the ContainsKey lookup on the result ignores case.
                            var columns = ldap_search_settings.DisplayColumns.Concat(ldap_search_settings.ReturnColumns).Distinct();

                            foreach (var column in columns)
                            {
                                // Columns absent from the entry are left out of the properties,
                                // whereas Id and Name show them as empty strings.
                                if (search_result.Properties.ContainsKey(column))
                                {
                                    search_node.Properties.Add(column, search_result.GetPropertyValue(column));
                                }
                            }

                            row_list.Add(search_node);
                        }

                    }

                    /* return success result */
                    return new SearchNodesResult(StatusCodes.Success, properties, row_list);
                }
                else
                {
                    // The message from SearchLdap is logged and then returned as the failure text.
                    context.Logger.LogWarning(error_message);

                    /* return connector failure result */
                    return new SearchNodesResult(StatusCodes.ConnectorFailure, error_message);
                }
            }
            catch (Exception error)
            {
                context.Logger.LogWarning(error, error.ToString());

                return new SearchNodesResult(StatusCodes.ConnectorFailure, error.Message);
            }
        }
    }
}
