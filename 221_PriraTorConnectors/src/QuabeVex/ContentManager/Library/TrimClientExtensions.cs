/*
 * Gathers every field definition for a record type by repeatedly calling TrimClient's paged field
 * definition query, then concatenates the pages into a single list.
 */
using HP.HPTRIM.ServiceModel;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Library
{
    internal static class TrimClientExtensions
    {
        public static async Task<IList<FieldDefinition>> GetAllFieldDefinitionsForRecordTypeAsync(this TrimClient client, string uri_or_name, IList<string>? include_properties = null, CancellationToken cancellation_token = default)
        {
            // The first page starts at 1 with a size of 200.
            PaginationOptions pagination_options = new(1, 200);
            
            // Fetch all field definitions for this record type
            var results = await client.GetFieldDefinitionsForRecordTypeAsync(uri_or_name, include_properties, pagination_options, cancellation_token).ConfigureAwait(false);

            var field_definitions = results.Results.ToList();

            // The loop runs while the last response reports more items. Each pass advances the
            // options by the number of results just received (200 after a full first page) and
            // adds that page's results to the list.
            while (results.HasMoreItems)
            {
                pagination_options = pagination_options.AdvanceBy(results.Results.Count);
                
                results = await client.GetFieldDefinitionsForRecordTypeAsync(uri_or_name, include_properties, pagination_options, cancellation_token).ConfigureAwait(false);
                
                field_definitions.AddRange(results.Results);
            }
            
            return field_definitions;
        }
    }
}
