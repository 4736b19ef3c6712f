/*
 * Lists the supplemental markings assigned to the current user as lookup choices.
 * LookupValuesAsync creates a content server client and a records management client from the
 * shared connector. The first finds the current user's id, and the second fetches that user's
 * supplemental markings. A failure at any step is returned as a result instead of thrown, and
 * exceptions map to InvalidSettings.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.AlraVia.ContentServer.Rest.Extensions;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Lookup;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using Microsoft.Extensions.Logging;
using AlraVia.ContentServer.Rest.Api.Clients;
using AlraVia.ContentServer.Rest.Api.Models.Ecm;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Actions
{
    internal class LookupSupplementalMarkings : ILookup
    {
        private readonly Connector _connector;

        public LookupSupplementalMarkings(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        public bool SettingDefinitions(IContext context, ISettings settingDefinitions)
        {
            // No lookup settings are declared; the user is taken from the connection's
            // credentials.
            return true;
        }

        public async Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, ISettings lookupSettings, CancellationToken cancellationToken)
        {
            try
            {
                var (createContentServerClientResult, contentServerClient) = _connector.CreateContentServerClient(context.Logger, connectionSettings);
                if (createContentServerClientResult.Status != StatusCodes.Success)
                {
                    return createContentServerClientResult.AsType<LookupValuesResult>();
                }

                // Both clients must be created before any request, so a configuration problem with
                // either returns before the network is used.
                var (createRecordsManagementClientResult, recordsManagementClient) = _connector.CreateRecordsManagementClient(context.Logger, connectionSettings);
                if (createRecordsManagementClientResult.Status != StatusCodes.Success)
                {
                    return createRecordsManagementClientResult.AsType<LookupValuesResult>();
                }

                context.Logger.LogInformation("Getting current user info");
                var currentUserResult = await contentServerClient.GetCurrentUserInfoAsync(cancellationToken: cancellationToken).ConfigureAwait(false);
                if (!currentUserResult.Success)
                {
                    return currentUserResult.ToActionResult<LookupValuesResult>();
                }
                // The user id read here is required by the markings request below, which fixes the
                // order of the two calls.
                var currentUserId = currentUserResult.Value.Data.Id;

                context.Logger.LogInformation($"Getting user supplemental markings: UserId={currentUserId}");
                var supplementalMarkingsResult = await recordsManagementClient.SupplementalmarkingsGET2Async(currentUserId, cancellationToken).ConfigureAwait(false);
                if (!supplementalMarkingsResult.Success)
                {
                    return supplementalMarkingsResult.ToActionResult<LookupValuesResult>();
                }

                // Each marking becomes one lookup value, keeping the order of the service's data
                // list.
                var lookupValues = supplementalMarkingsResult.Value.Results.Data.Select(ConvertSupplementalMarkingToLookupValue).ToList();
                return new LookupValuesResult(StatusCodes.Success, lookupValues);
            }
            catch (Exception ex)
            {
                // The full exception goes to the log, while the caller sees only its message under
                // InvalidSettings.
                context.Logger.LogWarning(ex, ex.ToString());
                return new LookupValuesResult(StatusCodes.InvalidSettings, ex.Message);
            }
        }

        /// <summary>
        /// Desc becomes the display name, and SupplementalMarking1 becomes the stored value.
        /// </summary>
        private static LookupValue ConvertSupplementalMarkingToLookupValue(SupplementalMarking supplementalMarking)
        {
            return new LookupValue
            {
                Name = supplementalMarking.Desc,
                Value = supplementalMarking.SupplementalMarking1
            };
        }
    }
}
