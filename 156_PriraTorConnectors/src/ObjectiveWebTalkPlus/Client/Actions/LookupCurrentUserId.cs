/*
 * Fills a read-only text field with the id of the current user reported by the API for the
 * configured connection. The value is fetched only when field values are requested, and the browse
 * dialog is never offered.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.Client;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.ObjectiveEcmApi;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions
{
    /// <summary>
    /// Holds only the client factory, so each value request builds a fresh API client from that
    /// call's connection settings.
    /// </summary>
    internal class LookupCurrentUserId : IAsyncKfiBrowse
    {
        private readonly IApiClientFactory _clientFactory;

        public LookupCurrentUserId(IApiClientFactory client_factory)
        {
            _clientFactory = client_factory;
        }

        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            // Needs no field settings of its own; returning true registers none and still reports
            // success.
            return true;
        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            // The read-only type matches that the value comes from the server and has no browse
            // dialog to change it.
            field_type = KfiFieldTypes.ReadOnlySingleLineTextBox;
            return ActionResult.Success;
        }

        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            returns_hidden_data = false;
            return ActionResult.Success;
        }

        public async Task<ActionResult> GetFieldValuesAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
        {
            try
            {
                // A Cancel result means the client creation was abandoned, so it is still reported
                // as Failure but without an error message.
                var actionResult = _clientFactory.CreateApiClient(context, connection_settings, out var apiClient, out var errorMessage);
                if (actionResult != ActionResult.Success)
                {
                    if (actionResult != ActionResult.Cancel)
                        context.LogUserErrorMessage(errorMessage);

                    return ActionResult.Failure;
                }
                // The client is disposed once the user is read, whether the call returns or
                // throws.
                using (apiClient)
                {

                    var user = await apiClient.GetCurrentUserAsync().ConfigureAwait(false);
                    display_values.Clear();
                    // If the API returns no user, a single null entry is added rather than leaving
                    // the list empty.
                    display_values.Add(user?.Id);
                    return ActionResult.Success;
                }
            }
            catch (Exception ex)  // Catch within connector action with user friendly message
            {
                // The full exception goes to the log, while the user sees only its message.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);
                return ActionResult.Failure;
            }
        }

        public Task<ActionResult> ShowBrowseDialogAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
        {
            // Cancel tells the host there is nothing to pick, leaving the fetched id as the only
            // source of the value.
            return Task.FromResult(ActionResult.Cancel);
        }
    }
}
