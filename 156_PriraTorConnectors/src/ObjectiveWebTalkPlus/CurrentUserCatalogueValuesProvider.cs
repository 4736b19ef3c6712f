/*
 * Serves the signed-in user's catalogue values by resolving that user's id once and passing every
 * call to an ObjectCatalogueValuesProvider built for that id. The first call to any method fetches
 * the current user, and later calls on the same instance reuse the stored provider, so the user is
 * not looked up again for the life of this object.
 */
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus
{
    /// <summary>
    /// The catalogue values of the signed-in user: the user is looked up once, then read as any
    /// other object.
    /// </summary>
    internal class CurrentUserCatalogueValuesProvider : ICatalogueValuesProvider
    {
        private readonly ILogger _logger;
        private readonly EcmHttpClient _objectiveClient;
        private ObjectCatalogueValuesProvider _userValues;

        public CurrentUserCatalogueValuesProvider(ILogger logger, EcmHttpClient objective_client)
        {
            _logger = logger;
            _objectiveClient = objective_client;
        }

        private async Task<ObjectCatalogueValuesProvider> GetUserValuesAsync()
        {
            // If fetching the user throws, nothing is stored, so the next call tries the lookup
            // again.
            if (_userValues == null)
            {
                var user = await _objectiveClient.GetCurrentUserAsync().ConfigureAwait(false);
                _userValues = new ObjectCatalogueValuesProvider(_logger, _objectiveClient, user.Id);
            }

            return _userValues;
        }

        /// <summary>
        /// Each method first awaits the cached provider and then its own call, so whichever method
        /// runs first pays for the user lookup.
        /// </summary>
        public async Task<IList<ResponseCatalogueValue>> GetCatalogueValues()
            => await (await GetUserValuesAsync().ConfigureAwait(false)).GetCatalogueValues().ConfigureAwait(false);

        public async Task<ResponseCatalogueValue> GetCatalogueValueById(string catalogue_id)
            => await (await GetUserValuesAsync().ConfigureAwait(false)).GetCatalogueValueById(catalogue_id).ConfigureAwait(false);

        public async Task<ResponseFieldValue> GetCatalogueFieldValueById(string catalogue_id, string field_id)
            => await (await GetUserValuesAsync().ConfigureAwait(false)).GetCatalogueFieldValueById(catalogue_id, field_id).ConfigureAwait(false);

        public async Task<ResponseFieldValue> GetCatalogueFieldValueByName(string catalogue_id, string field_name)
            => await (await GetUserValuesAsync().ConfigureAwait(false)).GetCatalogueFieldValueByName(catalogue_id, field_name).ConfigureAwait(false);
    }
}
