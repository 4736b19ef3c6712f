/*
 * Searches the fees of one Leap matter, where the matter comes from a text setting rather than
 * from the query. AppendSettingDefinitions registers the MatterId setting, LoadAdditionalSettings
 * copies its value into SearchFeesSettings, and Search then fetches the matter's fees and filters
 * them in memory. The shared search converters turn the query's filters into an evaluable
 * expression, which is applied to each FeeItemModel before the remaining fees become search nodes.
 */
using PriraTor.Connectors.Leap.ApiClients;
using PriraTor.Connectors.Leap.ApiClients.Models;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Search;
using PriraTor.Connectors.Shared.Search.Evaluation;
using PriraTor.Connectors.Shared.Search.Parsing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Leap.Service.Actions
{
    /// <summary>
    /// Adds the matter id to the base search settings; LoadAdditionalSettings fills it in before
    /// Search reads it.
    /// </summary>
    internal record SearchFeesSettings : SearchSettings
    {
        private string _MatterId;
        public string MatterId
        {
            get => _MatterId; 
            set => this._MatterId = value; 
        }
    }

    internal class SearchFees : ISearchHandler<SearchFeesSettings>
    {
        /// <summary>
        /// The setting definition and the settings lookup both use this key, so they stay in step
        /// only while both refer to it.
        /// </summary>
        private const string MATTER_ID = "MatterId";
        public SearchFeesSettings LoadAdditionalSettings(IContext context, ISettings action_settings, SearchFeesSettings existing_settings)
        {
            // Mutates and returns the same settings instance rather than building a new one.
            existing_settings.MatterId = action_settings[MATTER_ID].Value;
            return existing_settings;
        }

        public void AppendSettingDefinitions(IContext context, ISettings search_settings)
        {
            search_settings.AddTextSetting(MATTER_ID, "Matter Id", "The Matter Id of the Fees being search");
        }

        public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
        {
            // Both operators are offered on every field and are evaluated locally against the
            // fetched fees, not by Leap.
            var operators = new FilterOperators[] { FilterOperators.Equals, FilterOperators.Contains };

            var fees_search_type = new SearchType("Fees", "Fees");

            // Field ids match FeeItemModel property names such as CustomDescription and
            // FileNumberString.
            var fields = new List<SearchField>
            {
                new("CustomDescription", "Custom Description", operators), 
                new ("FileNumberString", "File Number", operators),
                new ("WorkDoneByStaffInitials", "Work Done by Staff Initials", operators),
            };

            fees_search_type.Fields.AddRange(fields);

            return Task.FromResult(new GetSearchTypesResult(StatusCodes.Success, [fees_search_type]));
        }

        public async Task<(IEnumerable<SearchNode>?, SearchNodesResult?)> Search(SearchQuery search_query, SearchFeesSettings search_settings, LeapClient client, CancellationToken cancellation_token)
        {
            var converter = new SearchQueryConverter();
            // Translates the SDK query into the shared search element tree; when this returns
            // null, every fetched fee is kept.
            var query = converter.QueryConvert(search_query);

            // Only the matter id is passed and the other five arguments are null, so all narrowing
            // by field happens below, in memory.
            var result = await client.FeesGetAsync(search_settings.MatterId, null, null, null, null, null).ConfigureAwait(false);

            if (result.Success)
            {
                IEnumerable<FeeItemModel> filtered_items = result.Value;

                if (query != null)
                {
                    // Builds a predicate over FeeItemModel objects from the converted query tree.
                    var expression_converter = new SearchElementToExpressionConverter<FeeItemModel>(new ObjectConditionFactory<FeeItemModel>());
                    var exp = expression_converter.Convert(query);
                    // Where is deferred, so the predicate runs only when the caller enumerates the
                    // returned nodes.
                    filtered_items = filtered_items.Where(exp.Evaluate);
                }

                // Id is FeeId as text, and Name falls back to an empty string when
                // CustomDescription is null; null staff ids stay null in Properties.
                return (filtered_items.Select(fee => new SearchNode
                {
                    Id = $"{fee.FeeId}",
                    IsContainer = false,
                    Name = fee.CustomDescription ?? "",
                    HasChildren = false,
                    Properties = new Dictionary<string, string>()
                    {
                        { "CustomDescription", fee.CustomDescription},
                        { "FileNumberString", fee.FileNumberString },
                        { "AttributeFeesToStaffId", fee.AttributeFeesToStaffId?.ToString() },
                        { "FeesCreatedByStaffId", fee.FeesCreatedByStaffId?.ToString() },
                        { "WorkDoneByStaffId", fee.WorkDoneByStaffId?.ToString() },
                        { "WorkDoneByStaffInitials", fee.WorkDoneByStaffInitials?.ToString() },
                    }
                }), null);
            }
            else
            {
                // On a failed fetch, the status and message from that call are returned, and no
                // nodes.
                return (null, new SearchNodesResult(result.ToStatusCode(), result.ErrorMessage));
            }
        }

        /// <summary>
        /// Declares the six fee properties; the keys match those that Search puts in each node's
        /// Properties.
        /// </summary>
        public NodeProperty[] NodeProperties { get; } = [
            new("CustomDescription", "Custom Description", NodePropertyTypes.String), 
            new ("FileNumberString", "File Number", NodePropertyTypes.String),
            new ("AttributeFeesToStaffId", "Attribute Fees to Staff Id", NodePropertyTypes.String),
            new ("FeesCreatedByStaffId", "Fees Created by Staff Id", NodePropertyTypes.String),
            new ("WorkDoneByStaffId", "Work Done By Staff Id", NodePropertyTypes.String),
            new ("WorkDoneByStaffInitials", "Work Done by Staff Initials", NodePropertyTypes.String),
        ];
    }
}
