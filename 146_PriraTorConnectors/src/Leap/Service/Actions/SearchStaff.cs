/*
 * Serves staff searches: it offers a Staff type with four fields supporting Contains and Equals,
 * fetches the firm's full staff list from the client, and filters it in memory. Filters are parsed
 * by SearchQueryConverter into a search tree, turned into an expression over Staff objects and
 * applied to each member; when no filter has a value, the list comes back unfiltered. Matches
 * become search nodes whose property keys match NodeProperties.
 */
using PriraTor.Connectors.Leap.ApiClients;
using PriraTor.Connectors.Leap.ApiClients.Models;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Integrations.Authentication.Abstractions;
using PriraTor.Connectors.Shared.Search.Evaluation;

namespace PriraTor.Connectors.Leap.Service.Actions
{
    internal class SearchStaff : ISearchHandler<SearchSettings>
    {
        public SearchSettings LoadAdditionalSettings(IContext context, ISettings action_settings, SearchSettings existing_settings)
            => existing_settings;

        public void AppendSettingDefinitions(IContext context, ISettings search_settings)
        {
            
        }

        public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
        {
            // These field ids become the Field of each condition that Search evaluates against
            // Staff objects.
            var operators = new[] { FilterOperators.Contains, FilterOperators.Equals };

            var staff_type = new SearchType("Staff", "Staff");
            staff_type.Fields.AddRange(new List<SearchField>
            {
                new("Initials", "Initials", operators),
                new("FirstName", "First Name", operators),
                new("LastName", "Last Name", operators),
                new("Email", "Email", operators)
            });

            return Task.FromResult(new GetSearchTypesResult(StatusCodes.Success, new[] { staff_type }));
        }

        public async Task<(IEnumerable<SearchNode>?, SearchNodesResult?)> Search(SearchQuery search_query, SearchSettings search_settings, LeapClient client, CancellationToken cancellation_token)
        {
            var converter = new SearchQueryConverter();
            // The query is converted before the API call, so an invalid operator throws without
            // contacting the service; null means no filter had a value.
            var query = converter.QueryConvert(search_query);

            // Fetches every staff member in one call; this handler does no server-side filtering
            // or paging.
            var result = await client.FirmStaffGetAsync().ConfigureAwait(false);

            if (result.Success)
            {
                IEnumerable<Staff>? filtered_results;

                if (query != null)
                {
                    // Builds the expression once per search and then evaluates it against each
                    // staff member.
                    var expression_converter = new SearchElementToExpressionConverter<Staff>(
                        new ObjectConditionFactory<Staff>());
                    var expression = expression_converter.Convert(query);

                    // StaffList may be null, and then filtered_results is null and an empty
                    // list is used below.
                    filtered_results = result.Value.StaffList?.Where(expression.Evaluate);
                }
                else
                    filtered_results = result.Value.StaffList;

                // A missing StaffId becomes an empty node id, and the node name is the first name,
                // a space, then the last name.
                return ((filtered_results ?? Enumerable.Empty<Staff>()).Select(staff_member =>
                        new SearchNode()
                        {
                            Id = staff_member.StaffId ?? "",
                            IsContainer = false,
                            Name = staff_member.FirstName + " " + staff_member.LastName,
                            HasChildren = false,
                            Properties = new Dictionary<string, string>()
                            {
                                { "Initials", staff_member.Initials },
                                { "FirstName", staff_member.FirstName },
                                { "LastName", staff_member.LastName },
                                { "Email", staff_member.Email }
                            }
                        }),
                    null);
            }
            // A failed staff fetch is reported as a status result with the client's error message
            // rather than thrown.
            return (null, new SearchNodesResult(result.ToStatusCode(), result.ErrorMessage));
        }

        /// <summary>
        /// These keys mirror the Properties dictionary built in Search; the second value is the
        /// display label.
        /// </summary>
        public NodeProperty[] NodeProperties { get; } = new[]
        {
            new NodeProperty("Initials", "Initials", NodePropertyTypes.String),
            new NodeProperty("FirstName", "First Name", NodePropertyTypes.String),
            new NodeProperty("LastName", "Last Name", NodePropertyTypes.String),
            new NodeProperty("Email", "Email", NodePropertyTypes.String)
        };
    }
}
