/*
 * Builds a Laserfiche search from the caller's settings and query, runs it over a connection from
 * the connector, and turns each returned entry into a search node. SettingDefinitions registers
 * the settings; SearchNodesAsync reads back the max-results and parent-folder ones, while the
 * object type comes from the query's TypeId. The search filter is an outer And group. It holds an
 * optional within-folder filter plus an inner group, whose operator follows the query, and that
 * inner group holds one name or text filter per query filter. Unsupported types, operators or
 * fields, and thrown exceptions, come back as error results rather than escaping.
 */
using PriraTor.Connectors.Laserfiche.Library;
using PriraTor.Connectors.Laserfiche.Library.Search;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Laserfiche.Service.Actions
{
    /// <summary>
    /// Provides methods for searching Laserfiche documents or folders
    /// </summary>
    partial class DocumentAndFolderSearchProvider : ISearch
    {
        /// <summary>
        /// Keys under which the settings are registered and later read back from search_settings.
        /// </summary>
        const string SEARCH_TYPE = "SearchType";
        const string PARENT_FOLDER = "ParentFolder";
        const string MAX_RESULTS = "MaxResults";
        /// <summary>
        /// These option values are also the TypeId strings that SearchNodesAsync matches exactly,
        /// so renaming one changes which query types are accepted.
        /// </summary>
        const string DOCUMENTS = "Documents";
        const string DOCUMENTS_AND_FOLDERS = "Documents and Folders";
        const string FOLDERS = "Folders";

        private readonly Connector _connector;
        /// <summary>
        /// Option list for the Search Type setting, offered in this order.
        /// </summary>
        private readonly string[] SEARCH_TYPES = { DOCUMENTS, DOCUMENTS_AND_FOLDERS, FOLDERS };

        public DocumentAndFolderSearchProvider(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings search_settings)
        {
            // The default of 200 here matches the fallback that SearchNodesAsync passes when it
            // reads Max Results.
            search_settings.AddListSetting(SEARCH_TYPE, "Search Type", "The type of objects to search for",
                defaultValue: DOCUMENTS_AND_FOLDERS, options: SEARCH_TYPES);
            search_settings.AddTextSetting(PARENT_FOLDER, "Parent Folder",
                "The path of the folder to search within, or leave blank to search the entire repository", TextBoxValidations.String, defaultValue: "");
            search_settings.AddTextSetting(MAX_RESULTS, "Max Results",
                "Specify the maximum number of results that search can return", TextBoxValidations.Int, defaultValue: "200");
            return true;
        }

        /// <summary>
        /// Returns a result on every path; a thrown exception ends up as a BadRequest or
        /// Unauthorised result.
        /// </summary>
        public async Task<SearchNodesResult> SearchNodesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation,
            ISettings search_settings, SearchQuery search_query, string parent_id, CancellationToken cancellation_token)
        {
            try
            {
                using (var connection = _connector.GetOrCreateConnection(context.Logger, connection_settings))
                {
                    // 200 is passed as the fallback for this read, matching the setting's default.
                    var maxResults = search_settings[MAX_RESULTS].ValueAsInt32(200);

                    // The outer group is always And, so any folder restriction must hold alongside
                    // the query's own filters.
                    var filter = new GroupSearchFilter();
                    filter.Operator = GroupSearchLogicalOperators.And;

                    // A parent entry id takes precedence over the Parent Folder setting; the
                    // setting is only used when no id is supplied.
                    if (!string.IsNullOrEmpty(parent_id))
                    {
                        context.Logger.LogInformation("Resolve path for parent entry id " + parent_id);
                        // A non-numeric id makes int.Parse throw, which the general catch turns
                        // into a logged BadRequest.
                        var id = int.Parse(parent_id);
                        var entry = connection.Instance.GetEntryById(id);
                        filter.Items.Add(new WithinFolderSearchFilter(entry.FullPath));
                    }
                    else if (!string.IsNullOrEmpty(search_settings[PARENT_FOLDER].Value))
                    {
                        var folderPath = search_settings[PARENT_FOLDER].Value;
                        filter.Items.Add(new WithinFolderSearchFilter(folderPath));
                    }

                    // These entry types reach only the name filters; text filters are built
                    // without them.
                    List<EntryNameSearchTypes> addFilters = new List<EntryNameSearchTypes>();
                    switch (search_query.TypeId)
                    {
                        case DOCUMENTS:
                            addFilters.Add(EntryNameSearchTypes.Document);
                            break;

                        case FOLDERS:
                            addFilters.Add(EntryNameSearchTypes.Folder);
                            break;

                        case DOCUMENTS_AND_FOLDERS:
                            addFilters.Add(EntryNameSearchTypes.Document);
                            addFilters.Add(EntryNameSearchTypes.Folder);
                            break;
                        default:
                            // Returning here, inside the using, still disposes the connection
                            // before any search runs.
                            return new SearchNodesResult(StatusCodes.BadRequest, "Search type '" + search_query.TypeId + "' is not supported");
                    }

                    var sf = new GroupSearchFilter();
                    // Every operator other than And becomes Or.
                    sf.Operator = search_query.Operator == LogicalOperators.And ? GroupSearchLogicalOperators.And : GroupSearchLogicalOperators.Or;
                    filter.Items.Add(sf);

                    foreach (var sq in search_query.Filters)
                    {
                        string searchString;
                        switch (sq.Operator)
                        {
                            case FilterOperators.Equals:
                                searchString = sq.Value;
                                break;

                            // Contains wraps the value in wildcards, e.g. "ab" becomes "*ab*", and
                            // a value "*ab" becomes "**ab*", which the replace collapses to
                            // "*ab*".
                            case FilterOperators.Contains:
                                searchString = "*" + sq.Value + "*";
                                searchString = searchString.Replace("**", "*");
                                break;

                            case FilterOperators.EndsWith:
                                // EndsWith and StartsWith add one wildcard and do no collapsing,
                                // so "pdf" becomes "*pdf" and "rep" becomes "rep*".
                                searchString = "*" + sq.Value;
                                break;

                            case FilterOperators.StartsWith:
                                searchString = sq.Value + "*";
                                break;

                            default:
                                // An unsupported operator rejects the whole query, dropping any
                                // filters already added.
                                return new SearchNodesResult(StatusCodes.BadRequest, string.Format("Search filter operator '{0}' is not supported", sq.Operator));
                        }

                        // Field ids are matched exactly; only "Name" and "Text" are accepted.
                        switch (sq.FieldId)
                        {
                            case "Name":
                                sf.Items.Add(new EntryNameSearchFilter(searchString, addFilters));
                                break;

                            case "Text":
                                sf.Items.Add(new TextSearchFilter(searchString));
                                break;

                            default:
                                return new SearchNodesResult(StatusCodes.BadRequest, "Search field '" + sq.FieldId + "' is not supported");
                        }
                    }

                    var entries = connection.Instance.Search(filter, maxResults);
                    // A null search result passes through as null nodes instead of throwing.
                    var nodes = entries?.Select(DocumentAndFolderSearchProvider.ConvertToSearchNode);

                    var properties = new List<NodeProperty>();
                    properties.Add(new NodeProperty("Name", "Name", NodePropertyTypes.String));
                    properties.Add(new NodeProperty("Id", "ID", NodePropertyTypes.Long));

                    return new SearchNodesResult(StatusCodes.OK, nodes);
                }
            }
            catch (RuntimeNotFoundException ex)
            {
                // Not-found and authentication failures return without logging; only the general
                // catch below logs.
                return new SearchNodesResult(StatusCodes.BadRequest, ex.Message);
            }
            catch (AuthenticationException aex)
            {
                return new SearchNodesResult(StatusCodes.Unauthorised, aex.Message);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new SearchNodesResult(StatusCodes.BadRequest, ex.Message);
            }
        }

        /// <summary>
        /// Copies id, title, full path and entry type into the node, with the type lowercased, e.g.
        /// Folder becomes "folder".
        /// </summary>
        private static SearchNode ConvertToSearchNode(EntryInfo entry_info)
        {
            var sn = new SearchNode
            {
                Id = entry_info.ID.ToString(),
                Name = entry_info.Title,
            };
            // Series entries count as containers alongside folders.
            sn.IsContainer = entry_info.EntryType == EntryTypes.Folder || entry_info.EntryType == EntryTypes.Series;
            // HasChildren copies IsContainer without checking whether the container actually has
            // entries.
            sn.HasChildren = sn.IsContainer;
            sn.Properties = new Dictionary<string, string>();
            sn.Properties.Add("Id", entry_info.ID.ToString());
            sn.Properties.Add("Name", entry_info.Title);
            sn.Properties.Add("FullPath", entry_info.FullPath);
            sn.Properties.Add("EntryType", entry_info.EntryType.ToString().ToLower());
            return sn;
        }
    }
}
