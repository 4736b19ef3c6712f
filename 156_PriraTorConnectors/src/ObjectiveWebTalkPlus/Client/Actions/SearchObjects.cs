/*
 * Lets a connector field browse for ECM objects through a search dialog and return the chosen
 * objects as a single display string. SettingDefinitions registers the field's settings and wires
 * OnBrowseSetting, which fills three of them from live server data. Two hidden text settings hold
 * the dialog's window position and the last saved search between browses. ShowBrowseDialog and
 * OnBrowseSetting each create their own API client through the factory and dispose it when they
 * finish. Choosing a default search operator needs a default search field, and choosing that field
 * needs at least one object type.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.Common;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms.Settings;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Wpf.SearchObjects;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core.Extensions;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core.Extensions;
using PriraTor.Connectors.Shared.UI;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Models;
using PriraTor.ObjectiveEcmApi.Models.Options;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using Microsoft.Extensions.Logging;
using WindowPosition = PriraTor.Connectors.Sdk.UI.WindowPosition;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions;
#nullable disable

internal partial class SearchObjects : IKfiBrowse
{
    /// <summary>
    /// Ids under which the settings are registered and later read back by index from the settings
    /// collection.
    /// </summary>
    private const string POSITION_ID = "FormPosition";
    private const string SEARCH_OBJECT_TYPES_ID = "SearchObjectTypes";
    private const string ALLOW_MULTI_SELECT_ID = "AllowMultiSelect";
    private const string DEFAULT_SEARCH_FIELD_ID = "DefaultSearchField";
    private const string DEFAULT_SEARCH_OPERATOR_ID = "DefaultSearchOperator";
    private const string DEFAULT_SEARCH_VALUE_ID = "DefaultSearchValue";

    /// <summary>
    /// Holds the serialized search text that SettingBackedSavedSearchStore reads and writes.
    /// </summary>
    private const string LAST_SAVED_SEARCH = "LastSavedSearch";
    /// <summary>
    /// Splits list settings such as object types, so "Folder,,Document" gives ["Folder",
    /// "Document"] because empty entries are removed.
    /// </summary>
    private const string LIST_SETTING_DELIMITER = ",";

    private readonly IApiClientFactory _clientFactory;

    public SearchObjects(IApiClientFactory client_factory)
    {
        _clientFactory = client_factory;
    }

    /// <summary>
    /// The position and saved-search settings are hidden because the dialog writes them, not the
    /// user.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
        kfi_field_settings.AddBrowseSetting(SEARCH_OBJECT_TYPES_ID, "Search Object Types", "Specify or select the Object types to use when browse mode 'Search Objects' is selected. If no object types are specified the form will show all available types.");
        kfi_field_settings.AddBrowseSetting(DEFAULT_SEARCH_FIELD_ID, "Default Search Field", "Select the default search field for the Search Form");
        kfi_field_settings.AddBrowseSetting(DEFAULT_SEARCH_OPERATOR_ID, "Default Search Operator", "Select the default search operator for the Search Form");
        kfi_field_settings.AddTextSetting(DEFAULT_SEARCH_VALUE_ID, "Default Search Value", "Enter the default search value for the Search Form");
        kfi_field_settings.AddCheckBoxSetting(id: ALLOW_MULTI_SELECT_ID, text: "Allow Multi Select", tooltip: "Check this option to allow multiple values to be selected when browsing");
        kfi_field_settings.AddTextSetting(POSITION_ID, "Search Form Position", "Search Form Position");
        kfi_field_settings[POSITION_ID].Visible = false;

        kfi_field_settings.AddTextSetting(LAST_SAVED_SEARCH, "Last Saved Search", "Last Saved Search");
        kfi_field_settings[LAST_SAVED_SEARCH].Visible = false;

        // Browse buttons on these settings raise SettingBrowsing, which OnBrowseSetting handles by
        // setting id.
        kfi_field_settings.SettingBrowsing += OnBrowseSetting;
        return true;
    }

    public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
    {
        // ShowBrowseDialog only fills display_values and never writes hidden_values.
        returns_hidden_data = false;
        return ActionResult.Success;
    }

    public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
    {
        // String matches the single formatted text that ShowBrowseDialog returns.
        field_type = KfiFieldTypes.String;
        return ActionResult.Success;
    }

    public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
    {
        try
        {
            // If the client cannot be created, only UserError writes a user message; any other
            // failure code is returned without one.
            var client_result = _clientFactory.CreateApiClient(context, connection_settings, out var client, out var error_message);
            if (client_result != ActionResult.Success)
            {
                if (client_result == ActionResult.UserError)
                {
                    context.LogUserErrorMessage("ShowBrowseDialog: " + error_message);
                }

                return client_result;
            }

            // Disposing here releases the client on every exit path, including when the dialog is
            // cancelled.
            using (client)
            {
                var windowManager = context.GetService<IWindowManager>();
                // Backing the position and saved search with hidden settings keeps them with the
                // field's settings, so the next browse reopens in the same place with the same
                // criteria.
                var windowPositioner = new SettingBackedWindowPositionerFactory(kfi_field_settings[POSITION_ID], windowManager);
                var savedSearchStore = new SettingBackedSavedSearchStore(kfi_field_settings[LAST_SAVED_SEARCH], context.Logger);

                var searchDialogOptionsService = new SearchObjectsDialogService(client, windowPositioner, savedSearchStore, context.Logger);
                var searchObjectsDialogOptions = LoadSearchDialogOptions(context, kfi_field_settings);
                // A non-success result, such as a cancel, is returned without touching
                // display_values, so the field keeps its previous value.
                var (dialogResult, result) = searchDialogOptionsService.ShowDialog(searchObjectsDialogOptions, context.OwnerWindowHandle);

                if (dialogResult != ActionResult.Success)
                {
                    return dialogResult;
                }

                // Every selected object goes into one id/name string, so after Clear the list
                // holds exactly one entry even when multi-select is on.
                var outputValue = ObjectiveHelper.FormatObjectIdsResult(result, ReturnValueTypeEnum.ObjectIdNameString, context.Logger);
                display_values.Clear();
                display_values.Add(outputValue);

                return ActionResult.Success;
            }
        }
        catch (Exception ex)
        {
            // Any exception, including one raised while the dialog is open, is logged and reported
            // and then turned into UserError.
            context.Logger.LogError("Browse failed. Ex={ex}", ex);
            context.LogUserErrorMessage("ShowBrowseDialog Ex: " + ex.Message);
            return ActionResult.UserError;
        }
    }

    /// <summary>
    /// Setting e.Cancel leaves the setting at its old value. Ids not handled by the switch fall
    /// through with no change.
    /// </summary>
    internal void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
    {
        try
        {
            var client_result = _clientFactory.CreateApiClient(e.Context, e.ConnectionSettings, out var client, out var error_message);
            if (client_result != ActionResult.Success)
            {
                if (client_result == ActionResult.UserError)
                {
                    e.Context.LogUserErrorMessage("OnBrowseSetting: " + error_message);
                }

                e.Cancel = true;
                return;
            }

            using (client)
            {
                switch (e.CurrentSetting.Id)
                {
                    case SEARCH_OBJECT_TYPES_ID:
                        // The type picker opens at a default window position instead of the saved
                        // search-form position.
                        var form_settings = new DocTypeBrowseFormSettings
                        {
                            BrowseMode = DocumentTypeBrowseModes.DocumentTypes,
                            FormPosition = new WindowPosition(),
                        };

                        // Type names are returned rather than ids, which matches the name-based
                        // lookup in GetObjectTypeFields.
                        var (browse_result, value) = ObjectiveHelper.ShowDocumentTypesForm(e.Context, client, form_settings, ReturnValueTypeEnum.ObjectNameString);
                        if (browse_result == ActionResult.Success)
                        {
                            e.NewValue = value;
                        }
                        else
                        {
                            e.Cancel = true;
                        }

                        break;
                    case DEFAULT_SEARCH_FIELD_ID:
                        // Only the first listed type is used, so "Folder,Document" offers only
                        // Folder's fields. If the setting is empty, objectTypes stays null and the
                        // error below is shown.
                        var objectTypeValue = e.ActionSettings[SEARCH_OBJECT_TYPES_ID].Value;
                        var objectTypes = objectTypeValue?.Split(new[] { LIST_SETTING_DELIMITER }, StringSplitOptions.RemoveEmptyEntries);

                        var objectType = objectTypes?.FirstOrDefault();
                        if (string.IsNullOrEmpty(objectType))
                        {
                            e.Context.LogUserErrorMessage("At least one search object type is required.");
                            e.Cancel = true;
                            return;
                        }

                        // The handler is synchronous, so it blocks on the task. GetResult rethrows
                        // the original exception, which the catch below handles.
                        var objectTypeFieldDefinitions = GetObjectTypeFields(client, objectType, e.Context.Logger, CancellationToken.None).GetAwaiter().GetResult();
                        var objectTypeFieldNames = objectTypeFieldDefinitions.Select(x => x.Name).ToArray();

                        if (e.Context.GetService<IFormTools>()
                            .ShowChooseFromListForm("Select a Field", "Fields", objectTypeFieldNames, null, false, out var fieldSelectedIndex, null, e.Context.OwnerWindowHandle) == ActionResult.Success)
                        {
                            // Names are listed in the same order as the definitions, so the chosen
                            // index maps back to its definition. The field id is stored because
                            // the operator lookup queries fields by id.
                            var ipmField = objectTypeFieldDefinitions[fieldSelectedIndex.First()];
                            e.NewValue = ipmField.Id;
                        }
                        else
                        {
                            e.Cancel = true;
                        }

                        break;

                    case DEFAULT_SEARCH_OPERATOR_ID:
                        // The operator list depends on the field id stored by the Default Search
                        // Field browse, so that setting must be filled first.
                        var searchFieldId = e.ActionSettings[DEFAULT_SEARCH_FIELD_ID].Value;
                        if (string.IsNullOrEmpty(searchFieldId))
                        {
                            e.Context.LogUserErrorMessage("A valid default search field is required.");
                            e.Cancel = true;
                            return;
                        }

                        var availableSearchOperators = GetFieldSearchOperatorsAsync(client, searchFieldId, e.Context.Logger, CancellationToken.None).GetAwaiter().GetResult();
                        var availableSearchOperatorsNames = availableSearchOperators.Select(x => x.Label).ToArray();

                        if (e.Context.GetService<IFormTools>().ShowChooseFromListForm("Select a Field Comparison", "Field Comparisons", availableSearchOperatorsNames, null, false, out var fieldOperatorSelectionIndex, null, e.Context.OwnerWindowHandle) == ActionResult.Success)
                        {
                            // The operator's label is stored, not an id, and it is passed to the
                            // dialog as given.
                            e.NewValue = availableSearchOperatorsNames[fieldOperatorSelectionIndex.First()];
                        }
                        else
                        {
                            e.Cancel = true;
                        }

                        break;
                }
            }
        }
        catch (Exception ex)
        {
            // The exception is logged, reported to the user, and the browse is cancelled, so a
            // server failure never changes the setting.
            e.Context.Logger.LogWarning(ex, ex.ToString());
            e.Context.LogUserErrorMessage("OnBrowseSetting Ex: " + ex.Message);
            e.Cancel = true;
        }
    }

    /// <summary>
    /// Resolves the type definition by name, then asks a fresh SearchDefinitionsCache for its
    /// searchable fields. A new cache is built on every call, so nothing is reused between browses.
    /// </summary>
    private static async Task<IReadOnlyList<ResponseFieldDefinition>> GetObjectTypeFields(
        EcmHttpClient client,
        string object_type_name,
        ILogger logger,
        CancellationToken cancellation_token)
    {
        var objectTypeRepository = new TypeDefinitionRepository(client);
        var objectDefinition = await objectTypeRepository.GetDefinitionByName(object_type_name).ConfigureAwait(false);

        var definitionsCache = new SearchDefinitionsCache(client, logger);

        return await definitionsCache.GetSearchFields(objectDefinition, cancellation_token).ConfigureAwait(false);
    }

    /// <summary>
    /// Fetches the field by id with its "definition" expanded, which the cache needs to work out
    /// the operators that apply to that field.
    /// </summary>
    private async Task<IReadOnlyList<Operator>> GetFieldSearchOperatorsAsync(
        EcmHttpClient client,
        string field_id,
        ILogger logger,
        CancellationToken cancellation_token)
    {
        var fetchFieldDefinition = new ExpandOptions { Expand = new[] { "definition" } };
        var fieldDefinition = await client.GetFieldsByIdAsync(field_id, fetchFieldDefinition).ConfigureAwait(false);

        var definitionsCache = new SearchDefinitionsCache(client, logger);
        return await definitionsCache.GetSeachOperators(fieldDefinition, cancellation_token).ConfigureAwait(false);
    }

    /// <summary>
    /// Placeholders are replaced before splitting, so a placeholder can expand to several
    /// comma-separated types. If the replaced value is null, both the type list and the default
    /// type stay null.
    /// </summary>
    private static SearchObjectsDialogOptions LoadSearchDialogOptions(IContext context, ISettings action_settings)
    {
        var replacedObjectTypes = context.ReplacePlaceholders(action_settings[SEARCH_OBJECT_TYPES_ID].Value);
        var searchableObjectTypes = replacedObjectTypes?.Split(new[] { LIST_SETTING_DELIMITER }, StringSplitOptions.RemoveEmptyEntries);

        return new SearchObjectsDialogOptions
        {
            SearchableObjectTypes = searchableObjectTypes,
            DefaultObjectType = searchableObjectTypes?.FirstOrDefault(),
            DefaultSearchField = context.ReplacePlaceholders(action_settings[DEFAULT_SEARCH_FIELD_ID].Value),
            DefaultSearchOperator = context.ReplacePlaceholders(action_settings[DEFAULT_SEARCH_OPERATOR_ID].Value),
            DefaultSearchValue = context.ReplacePlaceholders(action_settings[DEFAULT_SEARCH_VALUE_ID].Value),
            AllowMultiSelect = action_settings[ALLOW_MULTI_SELECT_ID].Checked
        };
    }
}
