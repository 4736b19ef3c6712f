/*
 * Provides a browse action for a compound field that stores chosen record links as display text
 * plus hidden ids. SettingDefinitions registers a read-only "Link Modules" setting and two hidden
 * form-position settings, and hooks the settings' browse event. Browsing that setting opens a
 * modules editor and writes back the serialised result. At run time ShowBrowseDialogAsync creates
 * an API client and reads the configured modules. It loads the field's current links through
 * FieldRecordLinksStore, shows the choose-links dialog and saves the links back into the caller's
 * display and hidden lists only when the dialog is confirmed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixlevan.AuthorityAltitude.WebApi;
using PriraTor.Connectors.AuthorityAltitude.UI.WPF;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.AuthorityAltitude.Actions.NameAddress;

internal record SelectNameOptions(
    string IdFormat,
    string PersonLocationFormat,
    string OrganisationLocationFormat,
    ISetting FormPosition);

internal record SelectNameResult(string Id, string Description);

/// <summary>
/// Both lists passed to the browse method are mutated in place by Save, so the caller sees the new
/// field value through them rather than through a return value.
/// </summary>
internal class BrowseRecordLinks : IAsyncKfiBrowse
{
    private const string LINK_MODULES = "LinkModules";
    private const string LINK_FORM_POSITION = "LinkFormPosition";
    private const string SEARCH_FORM_POSITION = "SearchFormPosition";

    private readonly IClientFactory _clientFactory;

    public BrowseRecordLinks(IClientFactory client_factory)
    {
        ArgumentNullException.ThrowIfNull(client_factory);
        _clientFactory = client_factory;
    }

    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        setting_definitions.AddBrowseSetting(
            LINK_MODULES,
            "Link Modules",
            "Configure the Modules that will be made available to the operator when using the Enquiry Function 'Choose Links'.",
            ConnectorBrowseButtons.None,
            ConnectorEditModes.ReadOnly,
            string.Empty);

        setting_definitions.AddTextSetting(
           LINK_FORM_POSITION,
           "Link Form - Position",
           string.Empty,
           ConnectorTextBoxValidations.None,
           string.Empty);

        // The two position settings are hidden from the settings UI. The search position is later
        // handed to the search and dialog helpers.
        setting_definitions[LINK_FORM_POSITION].Visible = false;

        setting_definitions.AddTextSetting(
           SEARCH_FORM_POSITION,
           "Search Form - Position",
           string.Empty,
           ConnectorTextBoxValidations.None,
           string.Empty);

        setting_definitions[SEARCH_FORM_POSITION].Visible = false;

        // The handler is attached to the settings object passed in here, so it fires only for
        // browses on these settings definitions.
        setting_definitions.SettingBrowsing += OnSettingBrowsing;

        return true;
    }

    /// <summary>
    /// Only the Link Modules setting is acted on; other setting ids fall through with no change.
    /// Any exception is logged, shown to the user, and cancels the browse so no new value is
    /// applied.
    /// </summary>
    private void OnSettingBrowsing(
        object? sender,
        SettingBrowsingEventArgs e)
    {
        try
        {
            if (e.CurrentSetting.Id == LINK_MODULES)
            {
                EditModules(e);
            }
        }
        catch (Exception ex)
        {
            e.Context.Logger.LogWarning(
                "Browse setting failed. Ex={Exception}",
                ex);

            var user_error = "Browse setting exception: " + ex.Message;

            e.Context.LogUserErrorMessage(user_error);

            e.Cancel = true;
        }
    }

    private static void EditModules(SettingBrowsingEventArgs e)
    {
        var current_value = e.CurrentSetting.Value;

        e.Context.Logger.LogInformation("Passing existing value: {ExistingValue}", current_value);

        var serialiser = new RecordLinks.ModuleCollectionSerialiser();

        var deserialize_result = serialiser.Deserialise(e.CurrentSetting.Value);

        // An invalid stored value is only logged here. The editor still opens with whatever
        // modules the deserialiser returned, so the operator can repair the configuration.
        if (deserialize_result.HasError)
        {
            e.Context.Logger.LogWarning(
                "Link Modules parameter is invalid: {ErrorMessage}",
                deserialize_result.Errors.First());
        }

        e.Context.Logger.LogInformation("Showing link modules editor");

        var editor =
            new UI.WPF.LinkModulesEditor.LinkModulesEditorPresenter(
                e.Context.Logger,
                deserialize_result.Modules);

        var result = DialogUtil.ShowLinkModulesEditor(editor, null, e.Context);

        // A null or false dialog result leaves e.NewValue unset, keeping the existing setting
        // value. A null serialisation is stored as an empty string.
        if (result.HasValue && result.Value)
        {
            var serialized = serialiser.Serialise(editor.Modules);

            e.Context.Logger.LogInformation(
                "New Value = '{NewValue}'",
                serialized);

            e.NewValue = serialized ?? string.Empty;
        }
    }

    public ActionResult FieldReturnsHiddenData(
        IContext context,
        ISettings connection_settings,
        ISettings kfi_field_settings,
        out bool returns_hidden_data)
    {
        // True because the selected record ids travel in the hidden values alongside the visible
        // descriptions.
        returns_hidden_data = true;
        return ActionResult.Success;
    }

    public ActionResult GetKfiFieldType(
        IContext context,
        ISettings connection_settings,
        ISettings kfi_field_settings,
        out KfiFieldTypes field_type)
    {
        field_type = KfiFieldTypes.Compound;

        return ActionResult.Success;
    }

    public Task<ActionResult> GetFieldValuesAsync(
        IContext context,
        ISettings connection_settings,
        ISettings kfi_field_settings,
        List<string> display_values,
        List<string> hidden_values,
        CancellationToken cancellation_token)
    {
        throw new NotSupportedException();
    }

    public Task<ActionResult> ShowBrowseDialogAsync(
        IContext context,
        ISettings connection_settings,
        ISettings kfi_field_settings,
        List<string> display_values,
        List<string> hidden_values,
        CancellationToken cancellation_token)
    {
        // Client creation failure returns Failed before any setting is read. No user message is
        // added at this point.
        if (!_clientFactory.CreateApiClient(context, connection_settings, out ODataQueryClient? client))
        {
            return Task.FromResult(ActionResult.Failed);
        }

        try
        {
            // The link-form position is read but its value is discarded. Only the search-form
            // position is used below.
            _ = kfi_field_settings[LINK_FORM_POSITION];
            var search_form_position = kfi_field_settings[SEARCH_FORM_POSITION];

            var link_modules_setting = kfi_field_settings[LINK_MODULES].Value;

            // An empty module configuration stops the action, since the dialog would have no
            // modules to search.
            if (string.IsNullOrEmpty(link_modules_setting))
            {
                context.Logger.LogWarning("Link Modules are not configured");

                context.LogUserErrorMessage("Link Modules are not configured.");

                return Task.FromResult(ActionResult.Failed);
            }

            var serialiser = new RecordLinks.ModuleCollectionSerialiser();

            var deserialize_result =
                serialiser.Deserialise(link_modules_setting);

            if (deserialize_result.HasError)
            {
                var reason = deserialize_result.Errors.First();

                context.Logger.LogWarning(
                    "Link Modules parameter is invalid: {ErrorMessage}",
                    reason);

                context.LogUserErrorMessage(
                    "Link Modules parameter is invalid: " + reason);
                return Task.FromResult(ActionResult.Failed);
            }

            var search =
                new UI.WPF.ChooseRecordLinks.ModuleSearch(context.Logger, context, client, search_form_position);

            // The store wraps the caller's display_values and hidden_values lists directly, so the
            // later Save writes into the caller's lists.
            var existing_record_links = new FieldRecordLinksStore(context.Logger, display_values, hidden_values);

            var record = existing_record_links.Load();

            var presenter = new UI.WPF.ChooseRecordLinks.ChooseRecordLinksPresenter(
                context.Logger,
                deserialize_result.Modules,
                record,
                search);

            var result = DialogUtil.ShowRecordLinks(presenter, search_form_position, context);

            // Only an explicit true saves and reports Success. A false or null result leaves both
            // lists untouched and reports UserCancelled.
            if (result is true)
            {
                existing_record_links.Save(presenter.RecordLinks);

                return Task.FromResult(ActionResult.Success);
            }

            return Task.FromResult(ActionResult.UserCancelled);
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, "{msg}", $"{ex}");

            context.LogUserErrorMessage(
                "Browse record links failed. Exception=" + ex.Message);

            return Task.FromResult(ActionResult.Failed);
        }
    }
}
