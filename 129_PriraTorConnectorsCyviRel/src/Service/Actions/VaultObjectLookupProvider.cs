/*
 * Fills a lookup with the items of one vault value list. The settings take an "<ID> - <Name>"
 * object type and a result limit. Each lookup creates a client through the connector, parses the
 * numeric ID from the descriptor, fetches up to the limit of list items and maps each item to a
 * name/value pair. Client creation failures, a bad descriptor and exceptions all come back as a
 * non-Ok LookupValuesResult instead of being thrown.
 */
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.CyviRel.Lib;

namespace PriraTor.Connectors.CyviRel.Service.Actions
{
   internal class VaultObjectLookupProvider : ILookup
   {
      #region Constants

      private const string OBJECT_TYPE = "ObjectType";
      private const string MAX_RESULTS = "MaxResults";

      #endregion

      #region Fields

      private readonly Connector _connector;

      #endregion

      #region Constructors

      public VaultObjectLookupProvider(Connector connector)
      {
         _connector = connector;
      }

      #endregion

      #region Methods

      public bool SettingDefinitions(
         IContext context,
         ISettings search_settings)
      {
         // The default "0 - Document" parses to ID 0, which is the value list that gets read.
         search_settings.AddTextSetting(OBJECT_TYPE, "Object Type", "The vault object type to lookup", TextBoxValidations.Required, "0 - Document");
         search_settings.AddTextSetting(MAX_RESULTS, "Max Results", "Specify the maximum number of results that lookup can return", TextBoxValidations.PositiveNonzeroInteger, "200");

         return true;
      }

      public async Task<LookupValuesResult> LookupValuesAsync(
         IContext context,
         ISettings connection_settings,
         Sdk.Service.Authorisation.ClientAuthorisation client_authorisation,
         ISettings lookup_settings,
         CancellationToken cancellation_token)
      {
         try
         {
            // A non-Ok status from CreateClient is returned unchanged, together with its message.
            var client_status_code = _connector.CreateClient(context, connection_settings, out var client_wrapper, out var error_message);
            if (client_status_code != StatusCodes.Ok)
               return new LookupValuesResult(client_status_code, error_message);

            // The wrapper is disposed on every exit from this block, including the early return
            // for a bad descriptor.
            using (client_wrapper)
            {
               // 200 is passed as the fallback value, matching the setting's default.
               var max_results = lookup_settings[MAX_RESULTS].ValueAsInt32(200);
               var object_descriptor = lookup_settings[OBJECT_TYPE].Value;
               // Only the numeric ID is used to fetch items; the name part is parsed but not
               // needed here.
               if (TrySplitObjectDescriptor(object_descriptor, out var object_id, out var object_name) == false)
                  return new LookupValuesResult(StatusCodes.InternalServerError, $"A valid object type is required: Value='{object_descriptor}'");

               var object_list_items = client_wrapper
                  .GetValueListItems(object_id, max_results);

               // The item ID becomes the lookup Value as text, while the item Name is what gets
               // displayed.
               var lookup_values = object_list_items
                  .Select(item => new LookupValue
                  {
                     Name = item.Name,
                     Value = item.ID.ToString()
                  });

               return new LookupValuesResult(StatusCodes.Ok, lookup_values);
            }
         }
         catch (Exception ex)
         {
            context.Logger.LogWarning(ex, ex.ToString());
            return new LookupValuesResult(StatusCodes.InternalServerError, $"{nameof(LookupValuesAsync)} Ex: {ex.Message}");
         }
      }

      #endregion

      #region Helpers

      /// <summary>
      /// Splits on the first " - " only, so "5 - A - B" gives ID 5 and name "A - B". "Document" has
      /// no separator and returns false, "x - Doc" fails the integer parse, and null input also
      /// fails.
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
