/*
 * Lets a user pick a Name Register entry and writes it into a hidden field as a readable
 * description plus a hidden key prefixed with NR. SettingDefinitions registers a
 * configuration-file setting and a details setting whose browse button opens
 * ConfigureLocations_Form. ShowBrowseDialog later reads that details value to get the key field
 * and the label/placeholder format. The entry is chosen through the web form and Web API when the
 * session's client reports NameRegisterUsesWebForm, and through the native client's NRENQ module
 * otherwise; the constants class is picked by the same test. The returned description is then
 * cleaned, tagged as company or person, and either appended to the field's existing value or
 * replaces it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using PriraTor.Connectors.IxlevanAuthority.Library.NameRegister;
using PriraTor.Connectors.IxlevanAuthority.UI.Wpf.Views;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core;
using Ixlevan.Authority.WebApi;
using Ixlevan.Authority.WebApi.Models;
using PriraTor.Connectors.IxlevanAuthority.UI.WinForms;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.IxlevanAuthority.Library.Extensions;

namespace PriraTor.Connectors.IxlevanAuthority.Client.Actions
{
    /// <summary>
    /// Holds no state but the connector; each ShowBrowseDialog call gets its session through it.
    /// </summary>
    internal class BrowseNameRegisterLinks : IKfiBrowse
    {
        #region Constants

        /// <summary>
        /// Separates several links inside one field: appending a second selection joins both the
        /// display and the hidden value with it, e.g. 'NR12' then 'NR12|||NR40'.
        /// </summary>
        const string MULTI_LINK_DELIMITER = "|||";
        /// <summary>
        /// Separates a label from its value and one pair from the next, in descriptions and inside
        /// each configured details entry, e.g. 'Surname || Smith || Initials || J'.
        /// </summary>
        const string FIELD_PAIR_DELIMITER = " || ";
        /// <summary>
        /// Separates the entries of the NarDetails setting; each entry is itself a 'Label ||
        /// [Placeholder]' pair.
        /// </summary>
        const string FIELDS_DELIMITER = " ||| ";

        /// <summary>
        /// Put in front of the selected record's key to form the hidden value, e.g. key 1234
        /// becomes 'NR1234'.
        /// </summary>
        const string NAR_PREFIX_CODE = "NR";
        const string NAR_FIELD_TYPE = "TYPE";
        const string NAR_FIELD_HONORIFIC = "HONORIFIC";
        const string NAR_FIELD_GENDER = "GENDER";
        const string NAR_FIELD_TITLE = "TITLE";

        /// <summary>
        /// COMPANY is both the honorific value that marks a company and the word the formatter
        /// writes in place of the trailing CO.
        /// </summary>
        const string NAR_COMPANY_TYPE = "COMPANY";

        const string NAR_PERSON_TYPE = "PERSON";

        /// <summary>
        /// Abbreviations added as the TYPE pair after selection; FormatNarDescriptionForHpTrim
        /// turns them into the full type words.
        /// </summary>
        const string NAR_ABBR_COMPANY = "CO";
        const string NAR_ABBR_PERSON = "PE";

        /// <summary>
        /// These are indexes into the Append/Overwrite/Cancel button list built in
        /// ShowBrowseDialog, so their values must follow that list's order.
        /// </summary>
        const int APPEND_CHOICE = 0;
        const int OVERWRITE_CHOICE = 1;
        const int CANCEL_CHOICE = 2;

        #endregion

        #region Settings

        /// <summary>
        /// Setting id of the XML configuration path, handed to ConfigureLocations_Form when the
        /// details setting is browsed.
        /// </summary>
        const string NAR_CONFIG_PATH = "NarConfigPath";

        /// <summary>
        /// Setting id of the details string edited by that form and parsed in ShowBrowseDialog; an
        /// empty value means the constants class's default format is used.
        /// </summary>
        const string NAR_DETAILS = "NarDetails";

        #endregion

        private readonly Connector _connector;

        #region Constructors

        /// <summary>
        /// A null connector throws here, at construction, rather than at the first browse.
        /// </summary>
        public BrowseNameRegisterLinks(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        #endregion

        /// <summary>
        /// Registers both settings and hooks the browse handler; only NAR_DETAILS gets a custom
        /// dialog, while NAR_CONFIG_PATH uses the plain open-file button.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddBrowseSetting(NAR_CONFIG_PATH, "Location Configuration File", "Select the XML configuration file path to be used for applying Location field details",
                ConnectorBrowseButtons.OpenFile
            );
            setting_definitions.AddBrowseSetting(NAR_DETAILS, "Location Details", "Configure the Location fields to be used",
                ConnectorBrowseButtons.None, ConnectorEditModes.DropDown
            );
            setting_definitions.SettingBrowsing += OnSettingBrowsing;
            return true;
        }

        private void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                // Only the details setting is handled; for any other setting id the handler does
                // nothing.
                if (e.CurrentSetting.Id == NAR_DETAILS)
                {
                    var existing_value = e.CurrentSetting.Value;
                    // The configuration path is read from the sibling setting at browse time, so a
                    // newly chosen path is used without registering again.
                    var config_path = e.ActionSettings[NAR_CONFIG_PATH].Value;
                    e.Context.Logger.LogInformation("Passing existing value: " + existing_value);

                    // The value is only checked here; the raw string is what gets logged after the
                    // dialog is accepted.
                    if (!ModuleCollection.TryParse(existing_value, out _, out var error))
                    {
                        e.Context.Logger.LogWarning("Link Modules parameter is invalid: " + error);
                        e.Context.Logger.LogWarning("Parameter value = " + existing_value);
                    }

                    e.Context.Logger.LogInformation("Showing ConfigureLocations_Form");
                    using (var form = new ConfigureLocations_Form(e.Context.Logger))
                    {
                        // existing_value is passed by reference, and NewValue is set only when the
                        // dialog returns true, so a dismissed dialog leaves the setting untouched.
                        if (form.ShowDialog(config_path, ref existing_value))
                        {
                            e.Context.Logger.LogInformation("New parameter value: " + existing_value);
                            e.NewValue = existing_value;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage("Browse setting exception: " + ex.Message);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The field always stores hidden data: the display description and the NR-prefixed key are
        /// kept apart.
        /// </summary>
        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            returns_hidden_data = true;
            return ActionResult.Successful;
        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.Hidden;
            return ActionResult.Successful;
        }

        /// <summary>
        /// Values can't be listed ahead of time; they come only from the interactive dialog in
        /// ShowBrowseDialog, so every call throws.
        /// </summary>
        public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns GeneralError when no session is available, UserCancelled when the selection
        /// fails or Cancel is chosen, and Successful otherwise, with the result in element 0 of
        /// both lists. Any exception, including ones from the helpers, is caught below and reported
        /// as GeneralError.
        /// </summary>
        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            if (!_connector.GetOrCreateSession(context, connection_settings, out var session))
            {
                return ActionResult.GeneralError;
            }
            try
            {
                var name_constants = GetNameConstants(context, session);

                // With a details value, the first entry's placeholder becomes the key and all
                // entries together form the description; without one, the constants class supplies
                // both.
                var details_value = kfi_field_settings[NAR_DETAILS].Value;
                string data = "";
                string title = "";
                if (!string.IsNullOrEmpty(details_value))
                {
                    context.Logger.LogDebug("Extracting NAR fields");
                    var data_field = name_constants.DataField;
                    // Example: 'Id || [Id] ||| Surname || [FamilyName]' gives two entries, so the
                    // data field is '[Id]' and the format is 'Id || [Id] || Surname ||
                    // [FamilyName]'. If splitting leaves no entries, the default DataField stays
                    // and the format is empty.
                    var fields_array = details_value.Split(new string[] { FIELDS_DELIMITER }, StringSplitOptions.RemoveEmptyEntries);

                    var field_string = "";

                    context.Logger.LogDebug("Building format string");
                    for (var field_index = 0; field_index < fields_array.Length; field_index++)
                    {
                        if (field_index == 0)
                        {
                            // Takes the text after the first ' || ' of the first entry; an entry
                            // without that delimiter makes the index throw, which ends as
                            // GeneralError.
                            data_field = (fields_array[field_index].Split(new string[] { FIELD_PAIR_DELIMITER }, StringSplitOptions.None))[1];
                            context.Logger.LogDebug($"Primary Key value: {data_field}");
                        }

                        var prefix = (string.IsNullOrEmpty(field_string)) ? "" : FIELD_PAIR_DELIMITER;
                        field_string += prefix + fields_array[field_index];
                    }

                    // Strips square brackets so '[Id]' becomes 'Id', the bare name the selection
                    // helpers look up.
                    var primary_key_field = Regex.Replace(data_field ?? "", "([\\[\\]])", "", RegexOptions.IgnoreCase);

                    context.Logger.LogDebug("Showing Name Register module");
                    var success = SelectNameRegisterEntry(context, session, primary_key_field, field_string, out data, out title);
                    context.Logger.LogInformation($"ShowModuleXml success = {success}");
                    if (!success)
                    {
                        context.Logger.LogInformation("User cancelled form");
                        return ActionResult.UserCancelled;
                    }

                    // Blank-valued pairs are removed before the type test and before the TYPE pair
                    // is added, so they never reach the display value.
                    title = RemoveEmptyFields(context.Logger, title, FIELD_PAIR_DELIMITER);

                    // A company is recognised by an HONORIFIC value of COMPANY or a TITLE value of
                    // CO, compared without regard to case; a record with neither is treated as a
                    // person.
                    if (IsCompanyFieldsString(context.Logger, name_constants, title))
                    {
                        context.Logger.LogInformation("Found Company Type");

                        // The TYPE pair goes last so the formatter finds the abbreviation at the
                        // end of the string; company descriptions then lose their GENDER,
                        // HONORIFIC and TITLE pairs while the order of the rest is kept.
                        title += $"{FIELD_PAIR_DELIMITER}{NAR_FIELD_TYPE}{FIELD_PAIR_DELIMITER}{NAR_ABBR_COMPANY}";
                        title = RemoveInvalidFields(context.Logger, name_constants, title, FIELD_PAIR_DELIMITER, true);
                    }
                    else
                    {
                        context.Logger.LogInformation("Found Person Type");

                        title += $"{FIELD_PAIR_DELIMITER}{NAR_FIELD_TYPE}{FIELD_PAIR_DELIMITER}{NAR_ABBR_PERSON}";
                        // For a person every pair is kept.
                        title = RemoveInvalidFields(context.Logger, name_constants, title, FIELD_PAIR_DELIMITER, false);
                    }
                }
                else
                {
                    context.Logger.LogDebug("Showing Name Register module");
                    // On this path the description is neither cleaned nor typed, so the
                    // formatter's type word depends on the last placeholder in DescriptionFormat.
                    var success = SelectNameRegisterEntry(context, session, name_constants.DataField, name_constants.DescriptionFormat, out data, out title);
                    context.Logger.LogInformation($"ShowModuleXml success = {success}");
                    if (!success)
                    {
                        context.Logger.LogInformation("User cancelled form");
                        return ActionResult.UserCancelled;
                    }
                }

                context.Logger.LogInformation("Processing selection");
                // Either output can be null, e.g. when the key property's value is null; the field
                // then stays as it was and the method still returns Successful.
                if (title != null && data != null)
                {
                    int overwrite_or_append_choice;
                    // The prompt appears only when the field already shows a value; an empty field
                    // is always overwritten.
                    if (!string.IsNullOrEmpty(display_values.FirstOrDefault()))
                    {
                        var message_boxes = new List<CustomMessageBoxButton>
                        {
                            new CustomMessageBoxButton("_Append To", "", reset_buttons: true),
                            new CustomMessageBoxButton("_Overwrite", "", reset_buttons: true),
                            new CustomMessageBoxButton("_Cancel", "", reset_buttons: true)
                        };
                        overwrite_or_append_choice = context.GetService<IFormTools>().ShowCustomMessageBox("", "This field already contains a value:", message_boxes, CustomMessageBoxIcons.QuestionIcon, 0, 2, context.OwnerWindowHandle);
                    }
                    else
                    {
                        overwrite_or_append_choice = OVERWRITE_CHOICE;
                    }

                    // A choice outside the three indexes matches no case, leaving both lists
                    // unchanged and falling through to Successful.
                    switch (overwrite_or_append_choice)
                    {
                        case APPEND_CHOICE:
                            context.Logger.LogInformation("Appending link fields");
                            // display_values[0] exists because the prompt only runs when the first
                            // display value is non-empty; the hidden list may still be empty,
                            // which is why it is padded below.
                            display_values[0] += MULTI_LINK_DELIMITER + FormatNarDescriptionForHpTrim(title);
                            if (hidden_values.Count == 0)
                            {
                                hidden_values.Add("");
                            }
                            hidden_values[0] += MULTI_LINK_DELIMITER + NAR_PREFIX_CODE + data;
                            break;
                        case OVERWRITE_CHOICE:
                            display_values.Clear();
                            display_values.Add(FormatNarDescriptionForHpTrim(title));
                            hidden_values.Clear();
                            hidden_values.Add(NAR_PREFIX_CODE + data);
                            break;
                        case CANCEL_CHOICE:
                            context.Logger.LogInformation("Cancelling");
                            return ActionResult.UserCancelled;
                    }
                }
                context.Logger.LogInformation("New field value: " + display_values.FirstOrDefault());
                context.Logger.LogInformation("New hidden field value: " + hidden_values.FirstOrDefault());
                return ActionResult.Successful;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("Browse module links exception: " + ex.Message);
                return ActionResult.GeneralError;
            }
        }
        /// <summary>
        /// Pairs the key field with the default description format; GetNameConstants picks the
        /// implementation for the session.
        /// </summary>
        interface INameRegisterContants
        {
            string DescriptionFormat { get; }
            string DataField { get; }
        }

        /// <summary>
        /// Used with the native client: the key and the placeholders are upper-case field codes
        /// such as NAR_NUM, passed unchanged to ShowModuleXml.
        /// </summary>
        class AuthDrixNameRegisterConstants : INameRegisterContants
        {
            public string DescriptionFormat => "IdNumber||[NAR_NUM]||Surname||[NAM_FAM] [CMP_NME]||GivenNames||[NAM_GV1] [NAM_GV2]||Initials||[NAM_INI]||Type||[NAM_TTL]";
            public string DataField => "NAR_NUM";
        }

        /// <summary>
        /// Used with the web form: the key and the placeholders are names resolved by property
        /// lookup against a NameAndAddressData.
        /// </summary>
        class WebApiNameRegisterConstants : INameRegisterContants
        {
            public string DescriptionFormat => "IdNumber||[Id]||Surname||[FamilyName] [FormatName2]||GivenNames||[GivenName1] [GivenName2]||Initials||[Initials]||Type||[Title]";
            public string DataField => "Id";
        }

        /// <summary>
        /// Combines a NameData record and its address into one object, so a single property lookup
        /// covers both; the private parameterless constructor means instances are only built from a
        /// copy.
        /// </summary>
        class NameAndAddressData : NameData
        {
            private NameAndAddressData()
            {
            }

            public NameAndAddressData(NameData name_data)
            {
                CopyPropertiesFrom(name_data);
            }

            /// <summary>
            /// Copies every public property that is both readable and writable, by name, through
            /// reflection; the copy is shallow, so reference-typed values are shared with the
            /// source.
            /// </summary>
            private void CopyPropertiesFrom(NameData name_data)
            {
                var source = name_data.GetType();
                var destination = GetType();
                foreach (var property_info in source.GetProperties().Where(p => p.CanRead && p.CanWrite))
                {
                    var value = property_info.GetValue(name_data);
                    destination.GetProperty(property_info.Name).SetValue(this, value);
                }
            }

            public AddressData Address { get; set; }
        }

        /// <summary>
        /// Uses the same NameRegisterUsesWebForm test as SelectNameRegisterEntry, keeping the key
        /// and placeholder style in step with the selection path.
        /// </summary>
        private static INameRegisterContants GetNameConstants(IContext context, ClientSession session)
        {
            if (session.Client.NameRegisterUsesWebForm())
            {
                return new WebApiNameRegisterConstants();
            }

            return new AuthDrixNameRegisterConstants();
        }

        /// <summary>
        /// Returns true only when a record was picked and read; cancellation, a failed API status
        /// or a failed native module all return false, which the caller reports as UserCancelled.
        /// On the web path both outputs stay null on any false return.
        /// </summary>
        private static bool SelectNameRegisterEntry(IContext context, ClientSession session, string data_field, string description_format, out string data_value, out string description)
        {
            data_value = null;
            description = null;

            if (session.Client.NameRegisterUsesWebForm())
            {
                using (var cts = new CancellationTokenSource())
                {
                    // The same token source goes to the wait dialog and to the form and name
                    // requests; a cancellation through it surfaces as OperationCanceledException
                    // and is returned below as false.
                    var wait_dialog = WaitDialog.ShowOnNewThread(context.Logger, cts);

                    try
                    {
                        // Task.Run moves the async call to the thread pool, so blocking on it with
                        // GetResult doesn't wait on continuations that need this thread; GetResult
                        // rethrows the original exception rather than an AggregateException.
                        var message = Task.Run(() => NameRegisterWebForm.SelectAsync(context.Logger, session.WebApiConfig.SiteUrl, session.RabbitMqConfig, cts.Token)).GetAwaiter().GetResult();

                        context.Logger.LogInformation("Creating NameRegisterClient");
                        var name_register_client = new NameRegisterClient(context.Logger, session);

                        context.Logger.LogInformation($"Getting record by id '{message.RecordId}'");
                        // Convert.ToInt32 throws on an id that isn't an integer; that exception is
                        // not caught here and ends as GeneralError in the caller.
                        var name_response = Task.Run(() => name_register_client.GetNameAsync(Convert.ToInt32(message.RecordId), cts.Token)).GetAwaiter().GetResult();

                        if (name_response.Status != ApiResponseOfNameDataStatus.Success)
                        {
                            name_response.Errors.ForEach(error => context.Logger.LogWarning(error));
                            return false;
                        }
                        context.Logger.LogDebug("RecordData = " + name_response.Result.ToJson());
                        var name_data = name_response.Result;
                        var name_and_address_data = new NameAndAddressData(name_data);

                        // The address is fetched only when the record has an AddressId; otherwise
                        // Address stays null on the combined object.
                        if (name_data.AddressId.HasValue)
                        {
                            context.Logger.LogInformation($"Getting address by id '{name_data.AddressId}'");
                            var address_response = Task.Run(() => name_register_client.GetAddressAsync(name_data.AddressId.Value)).GetAwaiter().GetResult();

                            if (address_response.Status != ApiResponseOfAddressDataStatus.Success)
                            {
                                address_response.Errors.ForEach(error => context.Logger.LogWarning(error));
                                return false;
                            }

                            context.Logger.LogDebug("AddressData = " + address_response.Result.ToJson());
                            name_and_address_data.Address = address_response.Result;
                        }
                        // The key is read from the combined object, e.g. data_field 'Id' gives
                        // that record's id as text, which the caller later prefixes with NR.
                        data_value = GetFormattedObjectPropertyValue(context.Logger, data_field, name_and_address_data);
                        description = ReplaceObjectPropertyPlaceholders(context.Logger, description_format, name_and_address_data);

                        return true;
                    }
                    catch (OperationCanceledException)
                    {
                        return false;
                    }
                    finally
                    {
                        // The dialog is closed on every exit from the try, including failed
                        // statuses and exceptions passed on to the caller.
                        wait_dialog.SafeClose();
                    }
                }
            }
            else {
                // On the native path the NRENQ module takes the key field and the format directly
                // and fills both outputs itself; a failed call also kills the native client.
                session.EnsureNativeClient(out var _);
                var success = session.Client.ShowModuleXml("NRENQ", data_field, description_format, out data_value, out description);
                if (!success)
                {
                    session.KillNativeClient();
                }
                return success;
            }
        }

        /// <summary>
        /// A missing field reads as an empty string, so a description without these pairs counts as
        /// a person. Labels must match exactly after trimming, e.g. 'Type' does not match TITLE.
        /// </summary>
        private static bool IsCompanyFieldsString(ILogger logger, INameRegisterContants name_constants, string fields_list)
        {

            return FieldValueFromString(logger, fields_list, FIELD_PAIR_DELIMITER, NAR_FIELD_HONORIFIC).Equals(NAR_COMPANY_TYPE, StringComparison.CurrentCultureIgnoreCase) ||
                FieldValueFromString(logger, fields_list, FIELD_PAIR_DELIMITER, NAR_FIELD_TITLE).Equals(NAR_ABBR_COMPANY, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Keeps pairs whose value isn't blank and drops a trailing lone label, e.g. 'Surname ||
        /// Smith || Initials ||  || TYPE' becomes 'Surname || Smith'.
        /// </summary>
        private static string RemoveEmptyFields(ILogger logger, string fields_list, string delimiter)
        {
            var fields_array = fields_list.Split(new string[] { delimiter }, StringSplitOptions.None);
            var valid_fields = new List<string>();

            // Even indexes are labels and odd ones their values.
            for (var field_index = 0; field_index < fields_array.Length; field_index += 2)
            {
                if (field_index + 1 < fields_array.Length)
                {
                    logger.LogDebug("Checking field '" + fields_array[field_index] + "': '" + fields_array[field_index + 1] + "'");

                    if (!string.IsNullOrWhiteSpace(fields_array[field_index + 1]))
                    {
                        logger.LogDebug("Adding field '" + fields_array[field_index] + "': '" + fields_array[field_index + 1] + "'");
                        valid_fields.Add(fields_array[field_index]);
                        valid_fields.Add(fields_array[field_index + 1]);
                    }
                    else
                    {
                        logger.LogDebug("Skipping field '" + fields_array[field_index] + "': '" + fields_array[field_index + 1] + "'");
                    }

                }
                else
                {
                    logger.LogDebug("Skipping single field '" + fields_array[field_index] + "'");
                }
            }
            return string.Join(delimiter, valid_fields);
        }

        /// <summary>
        /// Returns the value of the first pair whose trimmed label equals the trimmed target
        /// exactly, case-sensitive, or an empty string when none does; a trailing lone label is
        /// never matched.
        /// </summary>
        private static string FieldValueFromString(ILogger logger, string fields_list, string delimiter, string target_field_name)
        {
            var fields_array = fields_list.Split(new string[] { delimiter }, StringSplitOptions.None);
            var value = "";

            logger.LogDebug("Fetching field value for field '" + target_field_name + "'");
            for (var field_index = 0; field_index < fields_array.Length; field_index += 2)
            {

                if (field_index + 1 < fields_array.Length && fields_array[field_index].Trim().Equals(target_field_name.Trim()))
                {
                    value = fields_array[field_index + 1];

                    logger.LogDebug("Found target field value '" + value + "'");
                    break;
                }


            }
            return value;
        }

        /// <summary>
        /// Example for a company: 'Surname || Acme || TITLE || CO || TYPE || CO' becomes 'Surname
        /// || Acme || TYPE || CO'. The loop bound drops a trailing lone label in both modes.
        /// </summary>
        private static string RemoveInvalidFields(ILogger logger, INameRegisterContants name_constants, string fields_list, string delimiter, bool company_type)
        {
            var valid_fields = new List<string>();
            var fields_array = fields_list.Split(new string[] { delimiter }, StringSplitOptions.None);
            var invalid_fields_for_company = new string[] { NAR_FIELD_GENDER, NAR_FIELD_HONORIFIC, NAR_FIELD_TITLE };

            logger.LogInformation("Removing invalid fields for {0}", company_type ? "Company" : "Person");

            for (var field_index = 0; field_index < fields_array.Length - 1; field_index += 2)
            {
                if (company_type)
                {
                    if (invalid_fields_for_company.Any(name => string.Equals(name, fields_array[field_index], StringComparison.CurrentCultureIgnoreCase)))
                    {
                        logger.LogInformation("Removing unsupported Company field: " + fields_array[field_index]);
                        continue;
                    }
                }
                valid_fields.Add(fields_array[field_index]);
                valid_fields.Add(fields_array[field_index + 1]);
            }

            return string.Join(delimiter, valid_fields);
        }

        /// <summary>
        /// Tightens every ' || ' to '||', then rewrites the trailing run of letters as COMPANY if
        /// the string ends in CO in any case, else as PERSON. Example: 'Surname || Acme || TYPE ||
        /// CO' becomes 'Surname||Acme||TYPE||COMPANY'; a description ending in a non-letter keeps
        /// its ending.
        /// </summary>
        private static string FormatNarDescriptionForHpTrim(string description)
        {
            description = Regex.Replace(description, " *\\|\\| *", "||");

            if (Regex.IsMatch(description, $"{NAR_ABBR_COMPANY}$", RegexOptions.IgnoreCase))
            {
                description = Regex.Replace(description, "[A-Z]+$", NAR_COMPANY_TYPE, RegexOptions.IgnoreCase);
            }
            else
            {
                description = Regex.Replace(description, "[A-Z]+$", NAR_PERSON_TYPE, RegexOptions.IgnoreCase);
            }
            return description;
        }

        /// <summary>
        /// Each [Name] token made of letters, digits, underscores or dots is replaced by that
        /// property's formatted value, and a null format is treated as empty. Example:
        /// '[GivenName1] [GivenName2]' with GivenName2 empty gives 'Ann ' with the space kept.
        /// </summary>
        private static string ReplaceObjectPropertyPlaceholders(ILogger logger, string input, object obj)
        {
            input = input ?? "";
            return Regex.Replace(input, "\\[(?<name>[a-zA-Z0-9_.]+)\\]", match =>
            {
                var placeholderName = match.Groups["name"].Value;
                return GetFormattedObjectPropertyValue(logger, placeholderName, obj);
            });
        }

        /// <summary>
        /// Booleans give 'True' or 'False', DateTime uses the current culture's short 'g' pattern,
        /// other values use their ToString, and a null value gives null. Any lookup failure is
        /// logged and yields an empty string, so an unknown placeholder drops out of the
        /// description.
        /// </summary>
        private static string GetFormattedObjectPropertyValue(ILogger logger, string property_name, object obj)
        {
            try
            {
                var value = new InstancePropertyReader(property_name).ReadValue(obj);

                if (value is bool valueBool)
                {
                    return valueBool == true ? "True" : "False";
                }

                if (value is DateTime valueDateTime)
                {
                    return valueDateTime.ToString("g");
                }

                return value?.ToString();
            }
            catch (Exception ex)
            {
                logger.LogWarning($"Lookup property '{property_name}' failed. Ex={ex}");
                return "";
            }
        }
    }
}
