/*
 * Defines the settings for a user lookup field, reads them back into a BrowseLookupUsersSettings
 * record, and fetches users through the client for either of two pickers. ShowList returns every
 * user's UserId. ShowWindow shows each user's FullName in a choose-from-list form and returns the
 * chosen users' ids joined into one string. The setting keys below tie AppendSettingDefinitions to
 * LoadSettings, so the definitions should be added before the settings are loaded.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.FentaRen.AltusEcm.Library;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Client.Actions
{
    internal class BrowseLookupUsers : IBrowseLookupHandler<BrowseLookupUsersSettings>
    {
        /// <summary>
        /// These keys are used both to define the settings and to read them, so renaming one in
        /// only one place breaks LoadSettings.
        /// </summary>
        private const string FORM_POSITION = "FormPosition";
        private const string DISPLAY_AS_LIST = "DisplayAsList";
        private const string MULTI_SELECT = "MultiSelect";

        public void AppendSettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            kfi_field_settings.AddTextSetting(FORM_POSITION, "Form Position", "");
            kfi_field_settings.AddCheckBoxSetting(DISPLAY_AS_LIST, "Display As List", "Check this option to display keywords in a drop down list, or leave unchecked to display in search form (default)");
            kfi_field_settings.AddCheckBoxSetting(MULTI_SELECT, "Select Multiple", "Check this option to select multiple entries in the search form");
            // FormPosition is defined but hidden from the user; LoadSettings still passes it
            // through as the raw setting object.
            kfi_field_settings[FORM_POSITION].Visible = false;
        }

        public BrowseLookupUsersSettings LoadSettings(IContext context, ISettings kfi_field_settings)
        {
            return new BrowseLookupUsersSettings()
            {
                FormPosition = kfi_field_settings[FORM_POSITION],
                DisplayAsList = kfi_field_settings[DISPLAY_AS_LIST].Checked,
                MultiSelect = kfi_field_settings[MULTI_SELECT].Checked,
            };
        }

        public async Task<(ActionResult, IEnumerable<string>, IEnumerable<string>)> ShowList(IContext context, BrowseLookupUsersSettings settings, IAltusEcmClient client, CancellationToken cancellation_token)
        {
            var client_result = await client.SearchUsersAsync("", 0, cancellation_token);
            if (!client_result.Success)
            {
                // A cancelled search is not logged, but it still goes through ToActionResult, so
                // the caller gets whatever result that mapping gives.
                if (!client_result.Cancelled)
                {
                    context.Logger.LogWarning(client_result.ErrorMessage);
                }

                return (client_result.ToActionResult(), null, null);
            }
            // Only ids are returned; the second sequence is null because this list carries no
            // separate display text.
            var items = client_result.Value.Select(x => x.UserId).ToList();
            return (ActionResult.Success, items, null);
        }

        public async Task<(ActionResult, IEnumerable<string>, IEnumerable<string>)> ShowWindow(IContext context, BrowseLookupUsersSettings settings, IAltusEcmClient client, CancellationToken cancellation_token)
        {
            var client_result = await client.SearchUsersAsync("", 0, cancellation_token);
            if (!client_result.Success)
            {
                if (!client_result.Cancelled)
                {
                    context.Logger.LogWarning(client_result.ErrorMessage);
                }

                return (client_result.ToActionResult(), null, null);
            }
            var users = client_result.Value;
            var users_ids = users.Select(x => x.UserId).ToList();
            var display_items = users.Select(x => x.FullName).ToList();

            // The form's indexes point into display_items, and they can be reused on users_ids
            // only because both lists were projected in the same order from the same users
            // sequence.
            if (context.GetService<IFormTools>().ShowChooseFromListForm("Choose a User", "", display_items, null, settings.MultiSelect, out IEnumerable<int> indexes, null, context.OwnerWindowHandle) == ActionResult.Success)
            {
                var items = indexes.Select(x => users_ids[x]);
                // With several selections the ids are joined, for example "u1" and "u2" become "u1
                // || u2", and this is returned as a single item.
                var returned_value = string.Join(" || ", items);
                context.Logger.LogInformation("Item returned = " + returned_value);

                return (ActionResult.Success, new[] { returned_value }, null);
            }

            // Any result from the form other than Success is reported as Cancel.
            return (ActionResult.Cancel, null, null);
        }
    }
}
