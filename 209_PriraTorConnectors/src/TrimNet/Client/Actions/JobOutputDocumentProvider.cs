/*
 * Exports a finished document as a new record, either directly from saved settings or through an
 * interactive profile form, and passes the new record's number and URI into the caller's document
 * references. OutputDocument opens a connection from the injected client factory and branches on
 * the force-new-record checkbox. The direct path builds create options, may prompt for a record
 * type, fills title placeholders and calls CreateRecord. The form path shows the profile form and,
 * on OK, writes the form's choices back into the output settings as next run's defaults.
 * SettingDefinitions declares every key used here and hooks BrowsingOutputSettings for record type
 * picking.
 */
using System;
using System.Linq;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Shared.Core.Extensions;
using PriraTor.Connectors.TrimNet.Common;
using PriraTor.Connectors.TrimNet.Forms;
using PriraTor.Connectors.TrimNet.Library;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.TrimNet.Client.Actions
{
    /// <summary>
    /// Action that outputs a document in HP TRIM
    /// </summary>
    class JobOutputDocumentProvider : IJobOutputDocument
    {
        #region Fields

        /// <summary>
        /// These setting ids are the shared keys used by SettingDefinitions, both option builders
        /// and SaveProfileFormSettings, so a key changed in one place must match in all of them or
        /// the stored value is no longer found.
        /// </summary>
        private const string FORCE_NEW_RECORD = "ForceNewRecord";
        private const string SHOW_REPLACE_RECORD_BUTTON = "ShowReplaceRecordButton";
        private const string DEFAULT_CONTAINER = "DefaultContainer";
        private const string DEFAULT_RECORD_TYPE = "DefaultRecordType";
        private const string DEFAULT_TITLE = "DefaultTitle";
        private const string DEFAULT_TITLE_TO_FILENAME = "DefaultTitleToFileName";
        private const string MAKE_RECORD = "MakeRecord";
        private const string NOTES_TEXT = "NotesFieldMessage";
        private const string USER_FIELD_NAME = "UserFieldName";
        private const string USER_FIELD_VALUE = "UserFieldValue";
        private const string INHERIT_SDF_VALUES = "InheritSDFValues";
        private const string INHERIT_UDF_VALUES = "InheritUDFValues";
        private const string PROFILE_FORM_POSITION = "ProfileFormPosition";
        private const string PREVIOUS_RECORD_NUMBERS = "PreviousRecordNumbers";

        private readonly IClientFactory _connector;

        #endregion

        /// <inheritdoc />
        public JobOutputDocumentProvider(IClientFactory connector)
        {
            // A null factory fails at construction rather than at the first connect inside
            // OutputDocument or a browse event.
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        /// <inheritdoc />
        public ActionResult OutputDocument(IContext context, ISettings connection_settings, ISettings output_settings, string document_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
        {
            // A failed connect returns Error before the try block, so the finally below releases
            // only a connection that was actually obtained.
            if (!_connector.GetConnection(context, connection_settings, out Connection connection, out string error))
            {
                context.LogUserErrorMessage($"Connect failed - {error}");
                return ActionResult.Error;
            }

            try
            {
                var client = connection.ClientProxy;
                // When checked, the profile form is skipped entirely and the record is created
                // from stored settings alone; otherwise control falls through to the form block
                // below.
                if (output_settings[FORCE_NEW_RECORD].Checked)
                {
                    var options = GetCreateRecordOptions(output_settings);

                    // Prompt the user for a record type when no default record type is set
                    if (string.IsNullOrEmpty(options.RecordType))
                    {
                        context.Logger.LogInformation($"Prompting user for record type");
                        // A null result means the user closed the browse dialog without choosing,
                        // which ends the whole output as Cancel rather than Error.
                        var recordType = client.BrowseRecordTypes(RecordTypeFilters.DocumentTypes, context.OwnerWindowHandle);
                        if (recordType == null)
                        {
                            context.Logger.LogWarning($"User cancelled browse record types");
                            return ActionResult.Cancel;
                        }

                        context.Logger.LogInformation($"User select record type: {recordType.Name}");
                        // The chosen type is written only into the options, not into
                        // output_settings, so the prompt appears again on every run until a
                        // default record type is stored.
                        options.RecordType = recordType.Name;
                    }

                    // Placeholder replacement runs after the record type is settled, so the
                    // replacer receives the browsed type instead of an empty one; the result
                    // replaces DefaultTitle in the options only, leaving the stored setting with
                    // its placeholders.
                    options.DefaultTitle = TrimPlaceholderReplacer.ReplacePlaceholders(context, options.DefaultTitle, options.DefaultContainer, options.RecordType, client.CurrentUserID);

                    // Save the new record directly
                    context.Logger.LogInformation($"Force new record is enabled, executing CreateRecord");
                    // error still holds the text from GetConnection and is passed by ref so
                    // CreateRecord can overwrite it with its own message, which the Error case
                    // reports to the user.
                    var actionResult = client.CreateRecord(context.OwnerWindowHandle, document_path, options, true, ref error, out RecordInfo record);
                    context.Logger.LogInformation($"CreateRecord returned code: {actionResult}");
                    switch (actionResult)
                    {
                        case TrimActionResult.Cancel:
                            context.Logger.LogInformation($"Create record cancelled");
                            return ActionResult.Cancel;
                        case TrimActionResult.Success:
                            context.Logger.LogInformation($"Create record completed");
                            // record is read only in the Success case, where its number and URI
                            // are handed to the document references.
                            DocumentReferencesFactory.PopulateDocumentReferences(record.Number, record.Uri, client, document_references);
                            return ActionResult.Success;
                        case TrimActionResult.Error:
                            context.Logger.LogWarning($"Create record failed - {error}");
                            context.LogUserErrorMessage($"Create record failed - {error}");
                            return ActionResult.Error;
                        // Result values not listed above are reported as Cancel, so no error
                        // message reaches the user for them.
                        default:
                            return ActionResult.Cancel;
                    }
                }

                // Save the new record using the profile form
                using (var form = new Profile_Form())
                {
                    // A fresh ProfileFormSettings is built from output_settings on each run, so
                    // the form always starts from the last saved defaults.
                    var form_settings = LoadProfileFormSettings(output_settings);
                    var result = form.ShowDialog(context, client, form_settings, document_path, context.OwnerWindowHandle);
                    // Any dialog result other than OK skips the save below, leaving
                    // output_settings unchanged, and reaches the Cancel return after the using
                    // block disposes the form.
                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        DocumentReferencesFactory.PopulateDocumentReferences(form.ProfiledRecordId, form.ProfiledRecordUri, client, document_references);

                        // Persist the settings, to save the record numbers that were previously selected
                        SaveProfileFormSettings(form_settings, output_settings);

                        return ActionResult.Success;
                    }
                }

                return ActionResult.Cancel;
            }
            catch (Exception ex)
            {
                // The full exception text goes to the log while the user sees only its Message;
                // the finally still releases the connection on this path.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"Output document exception - {ex.Message}");
                return ActionResult.Error;
            }
            finally
            {
                // Runs for every exit from the try block, including the early returns for cancel
                // and success, so each opened connection is released once.
                _connector.ReleaseConnection(context, connection);
            }
        }

        /// <inheritdoc />
        public bool SettingDefinitions(IContext context, ISettings output_settings)
        {
            output_settings.AddCheckBoxSetting(FORCE_NEW_RECORD, "Forcesave as a new record", "Check to force the creation of new records only", "True", "False", false);
            output_settings.AddCheckBoxSetting(SHOW_REPLACE_RECORD_BUTTON, "Show the 'Replace Record' button", "Check to show the Record Replace button (default is unchecked, with the button hidden)", "True", "False", false);
            output_settings.AddTextSetting(DEFAULT_CONTAINER, "Default Container", "Enter the default container for new records", ConnectorTextBoxValidations.None, "");
            // ForceBrowse ties this setting to the SettingBrowsing handler hooked at the end of
            // this method, which fills it from the record type list.
            output_settings.AddBrowseSetting(DEFAULT_RECORD_TYPE, "Default record type", "Enter the default record type name (e.g. Document) or leave blank to select from the available record types", ConnectorBrowseButtons.ForceBrowse);
            output_settings.AddCheckBoxSetting(DEFAULT_TITLE_TO_FILENAME, "Use Job Output File Name", "Check to use the output file name as the record title (uncheck to leave it blank)", "True", "False", true);
            output_settings.AddCheckBoxSetting(MAKE_RECORD, "Make Record", "Persists the Make Record checkbox state for the profile form", "True", "False");
            output_settings.AddTextSetting(DEFAULT_TITLE, "Default Title", "Enter the default title for new records", ConnectorTextBoxValidations.None, "");
            output_settings.AddTextSetting(USER_FIELD_NAME, "User Field Name", "Enter the name of the user field to populate, or leave blank", ConnectorTextBoxValidations.None, "");
            output_settings.AddTextSetting(USER_FIELD_VALUE, "User Field Value", "Enter the value to apply to the user field");
            output_settings.AddTextSetting(INHERIT_SDF_VALUES, "Inherit SDF Values", "Enter the name of the system fields to inherit values from");
            output_settings.AddTextSetting(INHERIT_UDF_VALUES, "Inherit UDF Values", "Enter the name of the user fields to inherit values from");
            output_settings.AddTextSetting(NOTES_TEXT, "Append Notes", "Enter optional message to append to record notes", ConnectorTextBoxValidations.None, "''Document_Profiled_By_PriraTor");
            // following settings are used to save persistent settings
            output_settings.AddTextSetting(PROFILE_FORM_POSITION, "Profile Form Position", "Stores the profile form location and size");
            // The last two settings hold state written back at run time rather than values a user
            // types; PREVIOUS_RECORD_NUMBERS keeps a comma-joined list that
            // LoadProfileFormSettings splits again.
            output_settings.AddTextSetting(PREVIOUS_RECORD_NUMBERS, "Previous Record Numbers", "Stores record numbers of records previously selected on the profile form");

            // Hidden settings are still stored and read by both option builders; their values
            // change through SaveProfileFormSettings after the profile form is confirmed.
            output_settings[DEFAULT_CONTAINER].Visible = false;
            output_settings[DEFAULT_TITLE].Visible = false;
            output_settings[MAKE_RECORD].Visible = false;

            output_settings[USER_FIELD_NAME].Visible = false;
            output_settings[USER_FIELD_VALUE].Visible = false;
            output_settings[INHERIT_SDF_VALUES].Visible = false;
            output_settings[INHERIT_UDF_VALUES].Visible = false;
            output_settings[PROFILE_FORM_POSITION].Visible = false;

            // Browse requests from the settings UI are routed to BrowsingOutputSettings, which
            // only acts on the default record type setting.
            output_settings.SettingBrowsing += BrowsingOutputSettings;
            return true;
        }

        /// <summary>
        /// No connection is kept between calls, so each browse opens its own from the event's
        /// connection settings and releases it in finally. Cancel is set on connect failure, dialog
        /// cancel or exception; NewValue is set only when a type was picked.
        /// </summary>
        private void BrowsingOutputSettings(object sender, SettingBrowsingEventArgs e)
        {
            if (!_connector.GetConnection(e.Context, e.ConnectionSettings, out Connection connection, out string error))
            {
                e.Context.LogUserErrorMessage($"Connect failed - {error}");
                e.Cancel = true;
                return;
            }

            try
            {
                var client = connection.ClientProxy;
                // Browse events for any other setting id fall through with neither NewValue nor
                // Cancel set.
                if (e.CurrentSetting.Id == DEFAULT_RECORD_TYPE)
                {
                    var recordType = client.BrowseRecordTypes(RecordTypeFilters.DocumentTypes, e.Context.OwnerWindowHandle);
                    if (recordType != null)
                    {
                        e.NewValue = recordType.Name;
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage($"Show browse dialog exception - {ex.Message}");
                e.Cancel = true;
            }
            finally
            {
                _connector.ReleaseConnection(e.Context, connection);
            }
        }

        /// <summary>
        /// Builds the options for the direct create path. RecordType may come back empty here, in
        /// which case OutputDocument prompts for it, and DefaultTitle is still raw, with
        /// placeholders replaced only after this returns.
        /// </summary>
        private static CreateRecordOptions GetCreateRecordOptions(ISettings output_settings)
        {
            return new CreateRecordOptions
            {
                ParentRecordUri = 0,
                ParentRelationship = RelationshipType.RelatedTo,
                DefaultContainer = output_settings[DEFAULT_CONTAINER].Value,
                DefaultTitle = output_settings[DEFAULT_TITLE].Value,
                DefaultTitleToFileName = output_settings[DEFAULT_TITLE_TO_FILENAME].Checked,
                InField = output_settings[USER_FIELD_NAME].Value,
                UseValue = output_settings[USER_FIELD_VALUE].Value,
                InheritSDFValues = output_settings[INHERIT_SDF_VALUES].Value,
                InheritUDFValues = output_settings[INHERIT_UDF_VALUES].Value,
                MakeRecord = output_settings[MAKE_RECORD].Checked,
                RecordType = output_settings[DEFAULT_RECORD_TYPE].Value,
                NotesText = output_settings[NOTES_TEXT].Value
            };
        }

        /// <summary>
        /// Builds the profile form's input from the same keys as GetCreateRecordOptions plus
        /// form-only state. PositionSetting is handed over as the setting object itself rather than
        /// a copied value. For previous record numbers, two selected numbers saved by
        /// SaveProfileFormSettings as one comma-joined string are split on the same comma here, so
        /// the separator must stay the same in both methods.
        /// </summary>
        private static ProfileFormSettings LoadProfileFormSettings(ISettings output_settings)
        {
            return new ProfileFormSettings
            {
                PositionSetting = output_settings[PROFILE_FORM_POSITION],
                ShowReplaceRecordButton = output_settings[SHOW_REPLACE_RECORD_BUTTON].Checked,
                DefaultContainer = output_settings[DEFAULT_CONTAINER].Value,
                DefaultRecordType = output_settings[DEFAULT_RECORD_TYPE].Value,
                DefaultTitle = output_settings[DEFAULT_TITLE].Value,
                DefaultTitleToFileName = output_settings[DEFAULT_TITLE_TO_FILENAME].Checked,
                MakeRecord = output_settings[MAKE_RECORD].Checked,
                UserFieldName = output_settings[USER_FIELD_NAME].Value,
                UserFieldValue = output_settings[USER_FIELD_VALUE].Value,
                InheritSdfValues = output_settings[INHERIT_SDF_VALUES].Value,
                InheritUdfValues = output_settings[INHERIT_UDF_VALUES].Value,
                NotesText = output_settings[NOTES_TEXT].Value,
                PreviousRecordNumbers = output_settings[PREVIOUS_RECORD_NUMBERS].Value.SplitExtended(",").ToArray()
            };
        }

        /// <summary>
        /// Copies back every default held in form_settings after the form closes with OK, so
        /// whatever the form left in that object becomes the starting point of the next run;
        /// PositionSetting is not copied because it was passed as the setting object.
        /// </summary>
        private static void SaveProfileFormSettings(ProfileFormSettings form_settings, ISettings output_settings)
        {
            // Default setting values
            output_settings[SHOW_REPLACE_RECORD_BUTTON].Checked = form_settings.ShowReplaceRecordButton;
            output_settings[DEFAULT_CONTAINER].Value = form_settings.DefaultContainer;
            output_settings[DEFAULT_RECORD_TYPE].Value = form_settings.DefaultRecordType;
            output_settings[DEFAULT_TITLE].Value = form_settings.DefaultTitle;
            output_settings[DEFAULT_TITLE_TO_FILENAME].Checked = form_settings.DefaultTitleToFileName;
            output_settings[MAKE_RECORD].Checked = form_settings.MakeRecord;
            output_settings[USER_FIELD_NAME].Value = form_settings.UserFieldName;
            output_settings[USER_FIELD_VALUE].Value = form_settings.UserFieldValue;
            output_settings[INHERIT_SDF_VALUES].Value = form_settings.InheritSdfValues;
            output_settings[INHERIT_UDF_VALUES].Value = form_settings.InheritUdfValues;
            output_settings[NOTES_TEXT].Value = form_settings.NotesText;

            // Persisted values
            output_settings[PREVIOUS_RECORD_NUMBERS].Value = string.Join(",", form_settings.PreviousRecordNumbers.SurroundWithQuotes());
        }
    }
}
