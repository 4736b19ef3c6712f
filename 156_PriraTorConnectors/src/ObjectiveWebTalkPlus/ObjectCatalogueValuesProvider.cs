/*
 * Fetches one ECM object with its fields expanded the first time a lookup needs it, then answers
 * catalogue and field lookups from that single cached response. Every public lookup first awaits
 * EnsureLoadedAsync, so only the first call makes a request and later calls reuse the result.
 * Field lookups go through GetCatalogueValueById, so a missing catalogue fails before any field is
 * searched. Lookups that find nothing throw rather than return null.
 */
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Extensions;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using PriraTor.ObjectiveEcmApi.Params;
using Microsoft.Extensions.Logging;
using System.Linq;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus
{
    internal class ObjectCatalogueValuesProvider : ICatalogueValuesProvider
    {
        private readonly ILogger _logger;
        private readonly EcmHttpClient _objectiveClient;
        private readonly string _objectId;
        private ResponseCatalogueableObject _catalogueableObject;
        private bool _isLoaded;

        public ObjectCatalogueValuesProvider(ILogger logger, EcmHttpClient objective_client, string object_id)
        {
            _logger = logger;
            _objectiveClient = objective_client;
            _objectId = object_id;
        }

        public async Task<IList<ResponseCatalogueValue>> GetCatalogueValues()
        {
            await EnsureLoadedAsync().ConfigureAwait(false);
            return _catalogueableObject.Fields;
        }

        public async Task<ResponseCatalogueValue> GetCatalogueValueById(string catalogue_id)
        {
            await EnsureLoadedAsync().ConfigureAwait(false);
            // Catalogue ids are compared with ==, so this match is exact and case-sensitive,
            // unlike the field lookups below, which ignore case.
            return _catalogueableObject.Fields.FirstOrDefault(c => c.Catalogue.Id == catalogue_id) ??
                   throw new Exception("Could not find catalogue " + catalogue_id + " on object " + _objectId);
        }

        public async Task<ResponseFieldValue> GetCatalogueFieldValueById(string catalogue_id, string field_id)
        {
            ResponseCatalogueValue catalogue_field_values = await GetCatalogueValueById(catalogue_id).ConfigureAwait(false);
            // Field ids match under the current culture ignoring case, and if several differ only
            // in case, the first one in the list wins.
            return catalogue_field_values.FieldValues.FirstOrDefault(f => string.Equals(f.Field.Id, field_id, StringComparison.CurrentCultureIgnoreCase)) ??
                   throw new Exception($"Could not find field by id {field_id} on object {_objectId}. CatalogueId={catalogue_id}");
        }

        public async Task<ResponseFieldValue> GetCatalogueFieldValueByName(string catalogue_id, string field_name)
        {
            ResponseCatalogueValue catalogue_field_values = await GetCatalogueValueById(catalogue_id).ConfigureAwait(false);
            // The name of each field comes from GetName(), and the comparison ignores case, so
            // 'Title' and 'title' find the same field.
            return catalogue_field_values.FieldValues.FirstOrDefault(f => string.Equals(f.Field.GetName(), field_name, StringComparison.CurrentCultureIgnoreCase)) ??
                   throw new Exception($"Could not find field by name '{field_name}' on object {_objectId}. CatalogueId={catalogue_id}");
        }

        private Task EnsureLoadedAsync()
        {
            // The load task is returned rather than awaited here; once a load has succeeded, no
            // further request is made.
            if (!_isLoaded)
                    return LoadObjectAsync();
            return Task.CompletedTask;
        }

        private async Task LoadObjectAsync()
        {
            try
            {
                _logger.LogInformation("Getting catalogue values for object {ObjectId}", _objectId);

                // The 'fields' expansion is requested because every lookup reads the Fields list
                // from this one response.
                GetResourceOptions options = new GetResourceOptions { Expand = ["fields"] };
                var response = await _objectiveClient.GetObjectByIdAsync(_objectId, options).ConfigureAwait(false);

                // Any other response type means the object carries no catalogue data; the
                // exception reaches the caller after the finally block runs.
                if (response is ResponseCatalogueableObject catalogueable)
                {
                    _catalogueableObject = catalogueable;
                }
                else
                {
                    throw new Exception("Object " + _objectId + " does not support catalogue data");
                }
            }
            finally
            {
                // Set only when a catalogueable object was obtained, so a failed load is tried
                // again on the next call.
                _isLoaded = _catalogueableObject != null;
            }
        }
    }
}
