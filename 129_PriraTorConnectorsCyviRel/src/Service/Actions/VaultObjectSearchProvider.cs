/*
 * Answers searches by listing items of one vault value list as search nodes. The settings take an
 * "<ID> - <Name>" object type and a result limit. GetSearchTypesAsync always offers the single
 * type "Vault Object" without contacting the server. SearchNodesAsync creates a client through the
 * connector, parses the list ID from the descriptor and uses only the query's first filter to
 * build an optional name condition. It then maps each returned item to a node whose Id is the item
 * ID as text. Errors are returned as a non-Ok SearchNodesResult rather than thrown.
 */
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.CyviRel.Lib;
using static System.Net.Mime.MediaTypeNames;

namespace PriraTor.Connectors.CyviRel.Service.Actions
{
   internal class VaultObjectSearchProvider : ISearch
   {
      #region Constants

      private const string OBJECT_TYPE = "ObjectType";
      private const string MAX_RESULTS = "MaxResults";
      private const string VAULT_OBJECT = "Vault Object";

      #endregion

      #region Fields

      private readonly Connector _connector;
      /// <summary>
      /// This is the only search type offered, so callers see exactly one entry.
      /// </summary>
      private readonly string[] SEARCH_TYPES = new[] { VAULT_OBJECT };

      #endregion

      #region Constructors

      public VaultObjectSearchProvider(Connector connector)
      {
         _connector = connector;
      }

      #endregion

      #region Methods

      public bool SettingDefinitions(
         IContext context,
         ISettings search_settings)
      {
         // The default "0 - Document" parses to list ID 0.
         search_settings.AddTextSetting(OBJECT_TYPE, "Object Type", "The vault object type to search for", TextBoxValidations.Required, "0 - Document");
         search_settings.AddTextSetting(MAX_RESULTS, "Max Results", "Specify the maximum number of results that search can return", TextBoxValidations.PositiveNonzeroInteger, "200");

         return true;
      }

      public Task<GetSearchTypesResult> GetSearchTypesAsync(
         IContext context,
         ISettings connection_settings,
         Sdk.Service.Authorisation.ClientAuthorisation client_authorisation,
         ISettings search_settings,
         CancellationToken cancellation_token)
      {
         // No client is created here; the fixed list is returned as a completed task.
         return Task.FromResult(new GetSearchTypesResult(StatusCodes.Ok, SEARCH_TYPES));
      }

      public async Task<SearchNodesResult> SearchNodesAsync(
         IContext context,
         ISettings connection_settings,
         Sdk.Service.Authorisation.ClientAuthorisation client_authorisation,
         ISettings search_settings,
         SearchQuery search_query,
         string? parent_id,
         CancellationToken cancellation_token)
      {
         try
         {
            // A failed client creation is returned with CreateClient's own status code and
            // message.
            var client_status_code = _connector.CreateClient(context, connection_settings, out var client_wrapper, out var error_message);
            if (client_status_code != StatusCodes.Ok)
               return new SearchNodesResult(client_status_code, error_message);

            // The using block disposes the wrapper on every exit, including the early return for
            // an invalid descriptor.
            using (client_wrapper)
            {
               // 200 is passed as the fallback, matching the setting's default.
               var mon_max_results = search_settings[MAX_RESULTS].ValueAsInt32(200);
               var mon_object_descriptor = search_settings[OBJECT_TYPE].Value;
               // An unparsable descriptor is reported as InternalServerError, with the offending
               // value included in the message.
               if (TrySplitObjectDescriptor(mon_object_descriptor, out var mon_object_id, out var mon_object_name) == false)
                  return new SearchNodesResult(StatusCodes.InternalServerError, $"A valid object type is required: Value='{mon_object_descriptor}'");

               // Only the first filter is considered; any further filters in the query are
               // ignored.
               var filter = search_query.Filters.FirstOrDefault();
               // The null! placeholder is overwritten on both branches below before it is read.
               IEnumerable<global::CyviRel.WebApi.Models.ValueListItem> list_items = null!;
               // A missing filter, or one with a null or empty value, leads to an unfiltered fetch
               // of up to the result limit.
               if (filter is not null && string.IsNullOrEmpty(filter.Value) == false)
               {
                  NameFilterCondition? name_filter = null;
                  // Any operator other than these four leaves name_filter null, and that null is
                  // what the filtered call receives.
                  switch (filter.Operator)
                  {
                     case FilterOperators.EqualTo:
                        name_filter = new NameFilterCondition(SearchOperator.Equals, filter.Value);
                        break;
                     case FilterOperators.Contains:
                        name_filter = new NameFilterCondition(SearchOperator.Contains, filter.Value);
                        break;
                     case FilterOperators.BeginsWith:
                        name_filter = new NameFilterCondition(SearchOperator.StartsWith, filter.Value);
                        break;
                     case FilterOperators.EndsWith:
                        name_filter = new NameFilterCondition(SearchOperator.EndsWith, filter.Value);
                        break;
                  }
                  // For example, Contains with "inv" asks for items whose name contains "inv",
                  // still capped at the result limit.
                  list_items = client_wrapper
                     .GetValueListItems(mon_object_id, name_filter, max_results: mon_max_results);
               }
               else
               {
                  list_items = client_wrapper.GetValueListItems(mon_object_id, max_results: mon_max_results);
               }

               // Each node takes the item Name, and its Id is the item ID as text, which is the
               // same value the lookup provider exposes.
               var object_nodes = list_items
                  .Select(item => new SearchNode
                  {
                     Name = item.Name,
                     Id = item.ID.ToString()
                  });

               return new SearchNodesResult(StatusCodes.Ok, object_nodes);
            }
         }
         catch (Exception ex)
         {
            context.Logger.LogWarning(ex, ex.ToString());
            return new SearchNodesResult(StatusCodes.InternalServerError, $"{nameof(SearchNodesAsync)} Ex: {ex.Message}");
         }
      }

      #endregion

      #region Helpers

      /// <summary>
      /// Splits on the first " - " only: "12 - Customer" gives ID 12 and name "Customer", "5 - A -
      /// B" keeps "A - B" as the name, and null, a missing separator or a non-integer ID returns
      /// false.
      /// </summary>
      private static bool TrySplitObjectDescriptor(string? object_descriptor, out int object_id, out string object_name)
      {
         // Expected format: "<ID> - <Name>"
         var parts = object_descriptor?.Split(new[] { " - " }, 2, StringSplitOptions.None);
         if (parts is not null && parts.Length == 2)
         {
            object_name = parts[1];

            if (int.TryParse(parts[0], out object_id))
               return true;
         }

         // Both out values are reset on failure, so a failed parse never leaves a partially filled
         // name behind.
         object_id = 0;
         object_name = "";

         return false;
      }

      private static bool TryGetObjectIdFromDescriptor(string? object_descriptor, out int object_id)
         => TrySplitObjectDescriptor(object_descriptor, out object_id, out _);

      #endregion
   }
}
