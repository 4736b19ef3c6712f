/*
 * Declares the settings for a name register browse field and handles that field's browse button.
 * The two location format settings open an editor dialog; SettingDefinitions subscribes
 * OnSettingBrowsing, so that editor is reached only after it has run. ShowBrowseDialogAsync
 * creates an OData client and shows an advanced search over the name register. The chosen entry
 * becomes an id and a "||"-delimited list of field name and value pairs, built by substituting
 * [Property] placeholders. Pairs with blank values are then dropped, and the result either
 * replaces the field's display and hidden values or is appended to them after "|||".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Ixlevan.AuthorityAltitude.WebApi;
using Ixlevan.AuthorityAltitude.WebApi.NameRegister;
using PriraTor.Connectors.AuthorityAltitude.OData;
using PriraTor.Connectors.AuthorityAltitude.UI.WPF;
using PriraTor.Connectors.AuthorityAltitude.UI.WPF.AdvancedSearch;
using PriraTor.Connectors.AuthorityAltitude.UI.WPF.LocationFormatEditor;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PriraTor.Connectors.AuthorityAltitude.Actions.NameAddress
{
    /// <summary>
    /// NAR setting: Browse
    /// </summary>
    internal class BrowseNameRegisterLinks : IAsyncKfiBrowse
    {
        // Setting id constants used by this class
        private const string ID_FORMAT = "IdFormat";
        /// <summary>
        /// Each [Property] placeholder is replaced with that property of the selected entry, so an
        /// entry whose Id is 42 yields "NR42".
        /// </summary>
        private const string DEFAULT_ID_FORMAT = "NR[Id]";
        private const string PERSON_LOCATION_FORMAT = "PersonLocationFormat";
        /// <summary>
        /// Alternating field names and value formats separated by "||". Text outside brackets, such
        /// as the PERSON type, is kept literally. A FamilyName of "Smith" with an empty FormatName2
        /// gives "Smith " here; the trailing space is removed later when spaces around "||" are
        /// collapsed.
        /// </summary>
        private const string DEFAULT_PERSON_LOCATION_FORMAT =
            "IdNumber||[Id]||" +
            "Surname||[FamilyName] [FormatName2]||" +
            "GivenNames||[GivenName1] [GivenName2]||" +
            "Initials||[Initials]||" +
            "Type||PERSON";
        private const string ORGANISATION_LOCATION_FORMAT = "OrganisationLocationFormat";
        private const string DEFAULT_ORGANISATION_LOCATION_FORMAT =
            "IdNumber||[Id]||" +
            "CompanyName||[OrganisationName]||" +
            "Type||COMPANY";
        /// <summary>
        /// Hidden setting whose setting object, not just its value, is passed to the search dialog
        /// as the form position.
        /// </summary>
        private const string SEARCH_FORM_POSITION = "SearchFormPosition";

        /// <summary>
        /// Separates several selected links within one field value and is distinct from the "||"
        /// used between name and value pairs.
        /// </summary>
        private const string MULTI_LINK_DELIMITER = "|||";

        private readonly IClientFactory _clientFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowseNameRegisterLinks"/> class.
        /// </summary>
        /// <param name="client_factory">The API client factory</param>
        /// <exception cref="ArgumentNullException">client_factory</exception>
        public BrowseNameRegisterLinks(IClientFactory client_factory)
        {
            _clientFactory = client_factory ?? throw new ArgumentNullException(nameof(client_factory));
        }

        /// <inheritdoc/>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddTextSetting(
                id: ID_FORMAT,
                name: "ID Format",
                description: "The identifier format to return to the hidden field after selecting a NAR entry. The default format is 'NR[Id]'",
                textBoxValidations: ConnectorTextBoxValidations.None,
                value: DEFAULT_ID_FORMAT);

            setting_definitions.AddBrowseSetting(
                id: PERSON_LOCATION_FORMAT,
                name: "Person Location Format",
                description: "Configure the location field pairs to pass through to Content Manager upload. This value is used when searching for or creating a location to attach to the record",
                buttonStyle: ConnectorBrowseButtons.BrowseButtonOnly,
                browseEditMode: ConnectorEditModes.BrowseOnlyOnMenu,
                value: DEFAULT_PERSON_LOCATION_FORMAT);

            setting_definitions.AddBrowseSetting(
                id: ORGANISATION_LOCATION_FORMAT,
                name: "Organisation Location Format",
                description: "Configure the location field pairs to pass through to Content Manager upload. This value is used when searching for or creating a location to attach to the record",
                buttonStyle: ConnectorBrowseButtons.BrowseButtonOnly,
                browseEditMode: ConnectorEditModes.BrowseOnlyOnMenu,
                value: DEFAULT_ORGANISATION_LOCATION_FORMAT);

            // The position setting starts empty and is hidden in the next step, so users never
            // edit it directly.
            setting_definitions.AddTextSetting(
                id: SEARCH_FORM_POSITION,
                name: "Search Form - Position",
                description: string.Empty,
                textBoxValidations: ConnectorTextBoxValidations.None,
                value: string.Empty);
            setting_definitions[SEARCH_FORM_POSITION].Visible = false;

            setting_definitions.SettingBrowsing += OnSettingBrowsing;
            return true;
        }

        /// <summary>
        /// Only the two location format settings open an editor; any other setting id passes
        /// through untouched. Any failure, including a malformed stored format, is logged, shown to
        /// the user and cancels the browse.
        /// </summary>
        private void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                switch (e.CurrentSetting.Id)
                {
                    case PERSON_LOCATION_FORMAT:
                        BrowseLocationFields(e, ContentManagerLocationTypes.Person);
                        break;
                    case ORGANISATION_LOCATION_FORMAT:
                        BrowseLocationFields(e, ContentManagerLocationTypes.Organisation);
                        break;
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning("Browse setting failed. Ex={Exception}", ex);
                e.Context.LogUserErrorMessage("Browse setting exception: " + ex.Message);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The stored value is parsed into pairs before the editor opens; an empty value gives an
        /// empty list and an odd number of pieces throws. The setting receives a new value only
        /// when the dialog returns true, so a false or null result leaves it as it was.
        /// </summary>
        private static void BrowseLocationFields(SettingBrowsingEventArgs e, ContentManagerLocationTypes location_type)
        {
            var currentValue = e.CurrentSetting.Value;
            var serialiser = new LocationFormatSerialiser();
            // Parse the serialised value into a list of fields to edit
            IEnumerable<LocationFieldConfiguration> fields = serialiser.Deserialise(currentValue);
            e.Context.Logger.LogInformation("Showing Location Fields for {LocationType} type", location_type);
            var presenter = new LocationFormatEditorPresenter(e.Context.Logger, location_type, fields);
            bool? result = DialogUtil.ShowLocationFormatEditor(presenter, e.Context, null);
            if (result == true)
            {
                // Serialise the fields from the presenter
                var serialised = serialiser.Serialise(presenter.Fields);
                e.Context.Logger.LogInformation("New Value = '{NewValue}'", serialised);
                e.NewValue = serialised ?? string.Empty;
            }
        }

        /// <inheritdoc/>
        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            returns_hidden_data = true;
            return ActionResult.Success;
        }

        /// <inheritdoc/>
        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.Text;
            return ActionResult.Success;
        }

        /// <inheritdoc/>
        public Task<ActionResult> GetFieldValuesAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
        {
            // Values for this field come only from the browse dialog, so this path throws instead
            // of listing values.
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public Task<ActionResult> ShowBrowseDialogAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
        {
            // If no client can be created, the dialog is never shown and the action reports an
            // error.
            if (!_clientFactory.CreateApiClient<ODataQueryClient>(context, connection_settings, out var client))
            {
                return Task.FromResult(ActionResult.Error);
            }

            try
            {
                // The three format strings are read as values, but the position setting is passed
                // as a whole.
                var options = new SelectNameOptions(
                    kfi_field_settings[ID_FORMAT].Value,
                    kfi_field_settings[PERSON_LOCATION_FORMAT].Value,
                    kfi_field_settings[ORGANISATION_LOCATION_FORMAT].Value,
                    kfi_field_settings[SEARCH_FORM_POSITION]);

                context.Logger.LogDebug("Showing Name Register module");
                var result = SelectNameRegisterEntry(context, client, options, cancellation_token);
                // A null result means the search dialog was closed without a confirmed selection.
                if (result is null)
                {
                    context.Logger.LogInformation("User cancelled form");
                    return Task.FromResult(ActionResult.Cancel);
                }

                // Ensure any blank fields are excluded to avoid spaces in the names
                var description = RemoveEmptyFields(context.Logger, result.Description, delimiter: "||");
                result = new SelectNameResult(result.Id, description);

                context.Logger.LogInformation("Processing selection");

                int choice;
                // Figure out what to do with any existing values
                if (!string.IsNullOrEmpty(display_values.FirstOrDefault()))
                {
                    var customButtons = new List<CustomMessageBoxButton>
                    {
                        new("_Append To", "", true),
                        new("_Overwrite", "", true),
                        new("_Cancel", "", true)
                    };

                    // The switch below reads the returned index as a position in customButtons: 0
                    // appends, 1 overwrites and 2 cancels.
                    choice = context.GetService<IFormTools>().ShowCustomMessageBox(
                        "",
                        "This field already contains a value:",
                        customButtons,
                        CustomMessageBoxIcons.QuestionIcon,
                        0,
                        2,
                        context.OwnerWindowHandle);
                }
                else
                {
                    choice = 1;
                }

                switch (choice)
                {
                    // Appending a selection whose id is NR2 to a hidden value of "NR1" gives
                    // "NR1|||NR2". When there is no hidden value yet, an empty entry is added
                    // first, so the result is "|||NR2".
                    case 0:
                        context.Logger.LogInformation("Appending link fields");
                        display_values[0] = display_values[0] + MULTI_LINK_DELIMITER + FormatNarDescriptionForHpTrim(result.Description);
                        if (hidden_values.Count == 0)
                        {
                            hidden_values.Add(string.Empty);
                        }
                        hidden_values[0] = hidden_values[0] + MULTI_LINK_DELIMITER + result.Id;
                        break;
                    case 1:
                        // Overwrite leaves exactly one display value and one hidden value. A
                        // choice outside 0 to 2 matches no case and reaches Success with both
                        // lists unchanged.
                        display_values.Clear();
                        display_values.Add(FormatNarDescriptionForHpTrim(result.Description));
                        hidden_values.Clear();
                        hidden_values.Add(result.Id);
                        break;
                    case 2:
                        context.Logger.LogInformation("Cancelling");
                        return Task.FromResult(ActionResult.Cancel);
                }

                context.Logger.LogInformation("New field value: " + display_values.FirstOrDefault());
                context.Logger.LogInformation("New hidden field value: " + hidden_values.FirstOrDefault());
                return Task.FromResult(ActionResult.Success);
            }
            catch (Exception ex)
            {
                // This also catches the conversion failure raised while reading the selected
                // entry.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("Browse name register failed. Exception=" + ex.Message);
                return Task.FromResult(ActionResult.Error);
            }
        }

        /// <summary>
        /// Builds the search form, its query handler and presenter, then shows the dialog. It
        /// returns null unless the dialog returns true. Both branches use the same id format and
        /// differ only in which description format they apply.
        /// </summary>
        private static SelectNameResult SelectNameRegisterEntry(
            IContext context,
            ODataQueryClient client,
            SelectNameOptions options,
            CancellationToken cancellation_token)
        {
            var search_form_config = NameAddressFormSearchConfigurationFactory.Create();
            var search_handler = new NameAddressSearchHandler(context.Logger, client);
            var presenter = new AdvancedSearchPresenter(context.Logger, search_form_config, search_handler);
            bool? selection_made = DialogUtil.ShowAdvancedSearch(presenter, context, options.FormPosition, out var selected_obj);
            if (selection_made != true)
            {
                return null;
            }

            // The selected row arrives as a JSON object; a null conversion result becomes an
            // exception that the caller logs and reports.
            var name_data = selected_obj.ToObject<NameAddressData>() ?? throw new Exception("Could not convert JObject to NameAddressData");
            context.Logger.LogInformation("User selected name address: Id={NameId}", name_data.Id);

            // The entry is serialised only when debug logging is on, so the JSON is not built
            // otherwise.
            if (context.Logger.IsEnabled(LogLevel.Debug))
            {
                var js = JsonConvert.SerializeObject(name_data, Formatting.None);
                context.Logger.LogDebug("NameAddress = {NameData}", js);
            }

            // Only an IsOrganisation of true selects the organisation format; every other value
            // takes the person format.
            if (name_data.IsOrganisation == true)
            {
                var id = ReplaceObjectPropertyPlaceholders(context.Logger, options.IdFormat, name_data);
                var description = ReplaceObjectPropertyPlaceholders(context.Logger, options.OrganisationLocationFormat, name_data);
                return new SelectNameResult(id, description);
            }
            else
            {
                var id = ReplaceObjectPropertyPlaceholders(context.Logger, options.IdFormat, name_data);
                var description = ReplaceObjectPropertyPlaceholders(context.Logger, options.PersonLocationFormat, name_data);
                return new SelectNameResult(id, description);
            }
        }

        /// <summary>
        /// Walks the split pieces two at a time as name and value, keeping a pair only when its
        /// value is not null, empty or whitespace. A trailing name with no value is dropped. An
        /// empty input splits into one piece and so returns an empty string.
        /// </summary>
        private static string RemoveEmptyFields(Microsoft.Extensions.Logging.ILogger logger, string fields_list, string delimiter)
        {
            var filteredFields = new List<string>();
            string[] pairs = fields_list.Split(new[] { delimiter }, StringSplitOptions.None);
            for (int i = 0; i < pairs.Length; i += 2)
            {
                if (i + 1 < pairs.Length)
                {
                    logger.LogDebug($"Checking field '{pairs[i]}': '{pairs[i + 1]}'");
                    if (!string.IsNullOrWhiteSpace(pairs[i + 1]))
                    {
                        logger.LogDebug($"Adding field '{pairs[i]}': '{pairs[i + 1]}'");
                        filteredFields.Add(pairs[i]);
                        filteredFields.Add(pairs[i + 1]);
                    }
                    else
                    {
                        logger.LogDebug($"Skipping field '{pairs[i]}': '{pairs[i + 1]}'");
                    }
                }
                else
                {
                    logger.LogDebug($"Skipping single field '{pairs[i]}'");
                }
            }

            return string.Join(delimiter, filteredFields);
        }

        /// <summary>
        /// Returns the value of the first pair whose trimmed name equals the trimmed target, or ""
        /// when none matches. For example, "Type" in "IdNumber||42||Type||PERSON" gives "PERSON".
        /// </summary>
        private static string FieldValueFromString(ILogger logger, string fields_list, string delimiter, string target_field_name)
        {
            string[] pairs = fields_list.Split(new[] { delimiter }, StringSplitOptions.None);
            string targetFieldValue = "";

            logger.LogDebug($"Fetching field value for field '{target_field_name}'");
            for (int i = 0; i < pairs.Length; i += 2)
            {
                if (i + 1 < pairs.Length && pairs[i].Trim().Equals(target_field_name.Trim()))
                {
                    targetFieldValue = pairs[i + 1];
                    logger.LogDebug("Found target field value '" + targetFieldValue + "'");
                    break;
                }
            }

            return targetFieldValue;
        }

        /// <summary>
        /// Only spaces next to "||" are removed, so "Smith ||John " becomes "Smith||John ", and the
        /// final trailing space stays.
        /// </summary>
        private static string FormatNarDescriptionForHpTrim(string description)
        {
            return Regex.Replace(description, @" *\|\| *", "||");
        }

        /// <summary>
        /// Placeholder names may hold letters, digits, underscores and dots. A bracket containing
        /// any other character, such as "[Given Name]", is left as literal text. A null format is
        /// treated as empty.
        /// </summary>
        private static string ReplaceObjectPropertyPlaceholders(ILogger logger, string input, object obj)
        {
            // First convert any [Property] to property value
            return Regex.Replace(input ?? "", @"\[(?<name>[a-zA-Z0-9_.]+)\]", match =>
            {
                string propertyName = match.Groups["name"].Value;
                return GetFormattedObjectPropertyValue(logger, propertyName, obj);
            });
        }

        /// <summary>
        /// A bool becomes "True" or "False" and a DateTime uses the "g" format in the current
        /// culture. Any other value uses its ToString, and a null value returns null. A failed
        /// lookup is logged and yields an empty string, so one bad placeholder does not stop the
        /// rest of the format.
        /// </summary>
        private static string GetFormattedObjectPropertyValue(ILogger logger, string property_name, object obj)
        {
            try
            {
                var pr = new PriraTor.Connectors.Shared.Core.InstancePropertyReader(property_name);
                var raw = pr.ReadValue(obj);

                switch (raw)
                {
                    case null:
                        return null;
                    case bool b:
                        return b ? Boolean.TrueString : Boolean.FalseString;
                    case DateTime dt:
                        return dt.ToString("g");
                    default:
                        return raw.ToString();
                }
            }
            catch (Exception ex)
            {
                logger.LogWarning($"Lookup property '{property_name}' failed. Ex={ex}");
                return string.Empty;
            }
        }
    }
}
