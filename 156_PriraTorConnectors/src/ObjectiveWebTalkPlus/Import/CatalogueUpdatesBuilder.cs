/*
 * Collects catalogue field updates for one document into request objects grouped by catalogue id.
 * Build feeds each update through AddField in order. An update with no catalogue id first has one
 * looked up by scanning the catalogue values the provider returns for a field with the same id,
 * and an exception is thrown when none matches. GetCatalogueRequest keeps one RequestCatalogue per
 * id in a dictionary, so fields aimed at the same catalogue end up in one request. The dictionary
 * lives as long as the builder, so a second Build call also returns the entries from earlier
 * calls.
 */
using PriraTor.ObjectiveEcmApi.Models.Requests;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Import
{
    // Tracks multiple catalogue field updates for a single document, building up a request object,
    // and fetching missing catalogue ids via a resolver
    internal sealed class CatalogueUpdatesBuilder
    {
        private readonly ObjectCatalogueValuesProvider _catalogueValuesProvider;
        private readonly ILogger _logger;
        /// <summary>
        /// Keyed by catalogue id with the default ordinal comparer, so ids that differ only in case
        /// get separate requests.
        /// </summary>
        private readonly Dictionary<string, RequestCatalogue> _catalogueRequests = new Dictionary<string, RequestCatalogue>();

        public CatalogueUpdatesBuilder(ObjectCatalogueValuesProvider catalogue_values_provider, ILogger logger)
        {
            _catalogueValuesProvider = catalogue_values_provider;
            _logger = logger;
        }

        private RequestCatalogue GetCatalogueRequest(string catalogue_id)
        {
            if (!_catalogueRequests.TryGetValue(catalogue_id, out RequestCatalogue request))
            {
                request = new RequestCatalogue() { Id = catalogue_id, Fields = new List<RequestField>() };
                _catalogueRequests[catalogue_id] = request;
            }
            return request;
        }

        private async Task AddField(CatalogueFieldUpdate field_update, CancellationToken cancellation_token)
        {
            string catalogue_id = field_update.CatalogueId;
            if (string.IsNullOrEmpty(catalogue_id))
            {
                catalogue_id = await ResolveCatalogueIdForField(field_update.FieldId).ConfigureAwait(false);
            }
            // Example: updates (A, F1, x), (empty id, F2, y) where F2 is found in catalogue B, and
            // (A, F3, z) give two requests: A with fields F1 and F3, and B with F2. A repeated
            // field id is added again as another entry, not merged.
            var catalogue_request = GetCatalogueRequest(catalogue_id);

            _logger.LogInformation("Setting [{CatalogueId:l}] {FieldId:l} = '{FieldValue:l}'", catalogue_id, field_update.FieldId, field_update.FieldValue);
            catalogue_request.Fields.Add(new RequestField()
            {
                Id = field_update.FieldId,
                Values = new List<RequestFieldValue>()
                {
                    new RequestFieldValue() { Value = field_update.FieldValue }
                }
            });
        }

        private async Task<string> ResolveCatalogueIdForField(string field_id)
        {
            _logger.LogDebug("Searching for existing catalogue containing field id {FieldId}", field_id);
            IList<ResponseCatalogueValue> retrieved_catalogue_values = await _catalogueValuesProvider.GetCatalogueValues().ConfigureAwait(false);
            foreach (ResponseCatalogueValue catalogue_value in retrieved_catalogue_values)
            {
                // A catalogue with null FieldValues is treated as empty, and the first match in
                // provider order wins.
                foreach (ResponseFieldValue field_value in catalogue_value.FieldValues ?? new List<ResponseFieldValue>())
                {
                    if (field_value.Field.Id == field_id)
                    {
                        _logger.LogDebug("Found catalogue id {CatalogueId}", catalogue_value.Catalogue.Id);

                        return catalogue_value.Catalogue.Id;
                    }
                }
            }
            throw new Exception("Could not resolve catalogue id for field " + field_id);
        }

        public async Task<IList<RequestCatalogue>> Build(IEnumerable<CatalogueFieldUpdate> field_updates, CancellationToken cancellation_token)
        {
            foreach (var field_update in field_updates)
                await AddField(field_update, cancellation_token).ConfigureAwait(false);
            return _catalogueRequests.Values.ToArray();
        }
    }
}
