/*
 * Lets users search the ECM repository's users and groups by name. SettingDefinitions and
 * LoadSettings define and read a single cap on the number of results. GetSearchTypesAsync
 * advertises one search type, with a Name field that supports StartsWith. SearchNodesAsync opens a
 * pooled connection through the shared CmisConnector. It lists all members when no filter value is
 * given, or searches by name otherwise, then caps and sorts the results and turns each member into
 * a node through CreateNode. Failures come back as results with a status code instead of being
 * thrown, and any connection obtained is disposed in the finally block.
 */
namespace PriraTor.Connectors.VelviNix.Ecm.Service.Actions
{
    #region Using Directives

    using Microsoft.Extensions.Logging;

    using VelviNix.Ecm.Library;
    using VelviNix.Ecm.Library.Models;

    #endregion Using Directives

    internal class UserAndGroupSearchProvider : Sdk.Service.Actions.ISearch
    {
        #region Variables

        /// <summary>
        /// Key of the result-cap setting; SettingDefinitions registers it and LoadSettings reads
        /// it, so both must use the same key.
        /// </summary>
        private const string MAX_RESULTS = "MaxResults";

        private readonly CmisConnector _connector;

        #endregion Variables

        #region Constructors

        public UserAndGroupSearchProvider(CmisConnector connector)
        {
            _connector = connector;
        }

        #endregion Constructors

        #region ISearch Members

        /// <summary>
        /// Registers one whole-number text setting whose default is 200, and always reports
        /// success.
        /// </summary>
        public bool SettingDefinitions(Sdk.Service.IContext context, Sdk.Service.ISettings search_settings)
        {
            search_settings.AddTextSetting(
                MAX_RESULTS, "Max Results", "Maximum size of search results", Sdk.Service.TextBoxValidations.WholeNumber, "200"
            );

            return true;
        }

        /// <summary>
        /// Reads the cap, passing 200 as the second argument to match the default in
        /// SettingDefinitions; for example, a stored value of "50" gives MaxResults 50.
        /// </summary>
        private static SearchProviderSettings LoadSettings(Sdk.Service.ISettings action_settings)
        {
            return new SearchProviderSettings()
            {
                MaxResults = Shared.Core.StringConverter.ForceConvertToInteger(
                    action_settings[MAX_RESULTS].Value, 200
                ),
            };
        }

        /// <summary>
        /// Returns a fixed description that needs no connection: one type, UserAndGroup, whose only
        /// field, Name, supports StartsWith. Any exception is logged and returned as a Failed
        /// result.
        /// </summary>
        public async System.Threading.Tasks.Task<Sdk.Service.Actions.Search.GetSearchTypesResult> GetSearchTypesAsync(
            Sdk.Service.IContext context, Sdk.Service.ISettings connection_settings,
            Sdk.Service.Authorisation.ClientAuthorisation client_authorisation,
            Sdk.Service.ISettings search_settings,
            System.Threading.CancellationToken cancellation_token)
        {
            #region Error handling

            try
            {
                #endregion Error handling

                using Library.IPooledConnection? none = null;

                var type = new Sdk.Service.Actions.Search.SearchType(
                    "UserAndGroup", "User or Group"
                );

                type.Fields.Add(
                    new Sdk.Service.Actions.Search.SearchField(
                        "Name", "Name", new Sdk.Service.Actions.Search.FilterOperators[]
                        {
                            Sdk.Service.Actions.Search.FilterOperators.StartsWith
                        }
                    )
                );

                return new Sdk.Service.Actions.Search.GetSearchTypesResult(
                    Sdk.Service.StatusCodes.Successful, new List<Sdk.Service.Actions.Search.SearchType>()
                    {
                        type,
                    }
                );

                #region Error handling
            }
            catch (Exception exception)
            {
                context.Logger.LogWarning(
                    exception, exception.ToString()
                );

                return new Sdk.Service.Actions.Search.GetSearchTypesResult(
                    Sdk.Service.StatusCodes.Failed, exception.Message
                );
            }
            #endregion Error handling
        }

        public async System.Threading.Tasks.Task<Sdk.Service.Actions.Search.SearchNodesResult> SearchNodesAsync(
            Sdk.Service.IContext context, Sdk.Service.ISettings connection_settings,
            Sdk.Service.Authorisation.ClientAuthorisation client_authorisation,
            Sdk.Service.ISettings search_settings,
            Sdk.Service.Actions.Search.SearchQuery search_query,
            string parent_id,
            System.Threading.CancellationToken cancellation_token)
        {
            #region Error handling

            // Declared outside the try so that the finally block can dispose whatever
            // CreateConnection handed back, even when a later step throws.
            Library.IPooledConnection? disposable = null;

            try
            {
                #endregion Error handling
                SearchProviderSettings settings = LoadSettings(search_settings);

                (Sdk.Service.StatusCodes status_code, string error_message) = _connector.CreateConnection(
                    context, connection_settings, client_authorisation, out disposable
                );

                // A failed connection returns its own status code and message rather than Failed,
                // and the finally block still disposes any connection that was set.
                if (status_code != Sdk.Service.StatusCodes.Successful)
                {
                    context.Logger.LogWarning(error_message);
                    return new Sdk.Service.Actions.Search.SearchNodesResult(status_code, error_message);
                }

                var client = disposable.Instance;

                // Only the first filter's value is used. A missing filter list, an empty list or a
                // null value becomes an empty string, which lists every member.
                string? search = search_query.Filters?.FirstOrDefault()?.Value;

                if (null == search)
                {
                    search = "";
                }

                EcmClientResult<IList<MemberInfo>>? result = null;

                if (string.IsNullOrEmpty(search))
                {
                    context.Logger.LogInformation("Getting members list");
                    result = client.GetMembers(true);
                }
                else
                {
                    context.Logger.LogInformation($"Search for members by name: SearchText='{search}'");
                    result = client.FindMembersByName(search, true);
                }

                // A failed client call becomes a Failed result carrying the client's error
                // message.
                if (result.Success == false)
                {
                    return new Sdk.Service.Actions.Search.SearchNodesResult(
                        Sdk.Service.StatusCodes.Failed, result.ErrorMessage
                    );
                }

                // Take runs before OrderBy, so the first MaxResults members, in the order the
                // client returned them, are kept, and only those are sorted by name. For example,
                // with MaxResults 2 and members C, A, B, the result is A, C. A null list gives no
                // nodes.
                List<Sdk.Service.Actions.Search.SearchNode> return_nodes = (result.Value ?? new List<MemberInfo>())
                   .Select(
                        member => CreateNode(
                           member
                        )
                    )
                   .Take(settings.MaxResults)
                   .OrderBy(member => member.Name)
                   .ToList();

                // Column definitions for the returned nodes; their keys, Id and Name, match the
                // property keys that CreateNode fills.
                List<Sdk.Service.Actions.NodeProperty> return_properties = new List<Sdk.Service.Actions.NodeProperty>()
                {
                    new Sdk.Service.Actions.NodeProperty(
                        "Id", "ID", Sdk.Service.Actions.NodePropertyTypes.String
                    ),
                    new Sdk.Service.Actions.NodeProperty(
                        "Name", "Name", Sdk.Service.Actions.NodePropertyTypes.File
                    ),
                };

                return new Sdk.Service.Actions.Search.SearchNodesResult(
                    Sdk.Service.StatusCodes.Successful, return_properties, return_nodes
                );

                #region Error handling
            }
            catch (Exception exception)
            {
                context.Logger.LogWarning(
                    exception, exception.ToString()
                );

                return new Sdk.Service.Actions.Search.SearchNodesResult(
                    Sdk.Service.StatusCodes.Failed, exception.Message
                );
            }
            finally
            {
                // For a PooledConnection, disposing hands an in-use connection back to its pool
                // instead of closing it; this runs on success, early return and exception alike.
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            #endregion Error handling
        }

        /// <summary>
        /// Maps one member to a leaf node with no children that is not a container. The member id,
        /// as text, is used for both Id and the Id property, and the member name for Name and the
        /// Name property.
        /// </summary>
        internal static Sdk.Service.Actions.Search.SearchNode CreateNode(
            Library.Models.MemberInfo member)
        {
            var output = new Sdk.Service.Actions.Search.SearchNode()
            {
                HasChildren = false,
                Id = member.MemberID.ToString(),
                IsContainer = false,
                Name = member.MemberName,
                Properties = new System.Collections.Generic.Dictionary<string, string>(),
            };

            output.Properties.Add(
                "Id", member.MemberID.ToString()
            );

            output.Properties.Add(
                "Name", member.MemberName
            );

            return output;
        }

        #endregion ISearch Members
    }
}
