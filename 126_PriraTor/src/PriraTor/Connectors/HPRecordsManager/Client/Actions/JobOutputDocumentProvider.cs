/*
 * Sends a job's output document to the records system, either by creating a new record directly or
 * through a profile form, and defines the output settings that drive both paths. OutputDocument
 * opens a connection through the connector, branches on the force-new-record setting, and releases
 * the connection in a finally block once it is open. On the forced path, GetCreateRecordOptions
 * turns the settings into record options, the user may be prompted for a record type, and the
 * create result is mapped to an ActionResult. Otherwise LoadProfileFormSettings hands the settings
 * to the profile form, and on OK SaveProfileFormSettings writes the form's choices back so the
 * next run starts from them. SettingDefinitions registers the settings and hooks
 * BrowsingOutputSettings, which opens its own connection so the user can pick a default record
 * type.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Connectors.HPRecordsManager.Forms;
using PriraTor.Connectors.HPRecordsManager.Common;
using PriraTor.Connectors.HPRecordsManager.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Shared.Core.Extensions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.HPRecordsManager.Client.Actions
{
    internal class JobOutputDocumentProvider : IJobOutputDocument
    {
        /// <summary>
        /// Setting ids used as keys into the output settings. Each constant is used when the
        /// setting is registered in SettingDefinitions and again when it is read or written, so a
        /// key used by the indexer must also be registered there.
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

        /// <summary>
        /// Supplies connections. Every GetConnection in this class that succeeds is paired with a
        /// ReleaseConnection in a finally block.
        /// </summary>
        private readonly Connector _connector;

        public JobOutputDocumentProvider(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }
        
        /// <summary>
        /// Returns Error when the connection fails, CreateRecord reports an error, or an exception
        /// is thrown. Returns Cancelled when the user cancels the record-type browse, the create or
        /// the profile form, and for unrecognised create results. Returns Success only after the
        /// document references have been populated.
        /// </summary>
        public ActionResult OutputDocument(IContext context, ISettings connection_settings, ISettings output_settings, string document_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
        {
            // When no connection is opened there is nothing to release, so the method returns
            // before entering the try/finally.
            if (!_connector.GetConnection(context, connection_settings, out var connection, out var error_message))
            {                
                context.LogUserErrorMessage($"Connect failed - {error_message}");			
                return ActionResult.Error;
            }
            
            try
            {                
                var client = connection.ClientProxy;
                
                // The forced path never shows the profile form and never writes settings back.
                if (output_settings[FORCE_NEW_RECORD].Checked)
                {
                    var create_record_options = GetCreateRecordOptions(output_settings);
                    
                    // An empty default record type means the user must choose one. Cancelling that
                    // choice ends the call as Cancelled before any record is created.
                    if (string.IsNullOrEmpty(create_record_options.RecordType))
                    {
                        context.Logger.LogInformation("Prompting user for record type");
                        
                        var record_type_info =
                            client.BrowseRecordTypes(RecordTypeFilters.DocumentTypes, context.OwnerWindowHandle);

                        if (record_type_info == null)
                        {
                            context.Logger.LogWarning("User cancelled browse record types");
                            
                            return ActionResult.Cancelled;
                        }

                        context.Logger.LogInformation($"User select record type: {record_type_info.Name}");
                        
                        // The chosen type goes only into this options object and is not saved to
                        // the settings, so the prompt appears again on the next forced run.
                        create_record_options.RecordType = record_type_info.Name;
                    }

                    // Placeholders are resolved only after the record type is final, so the title
                    // can use the chosen type along with the container and the current user id.
                    create_record_options.DefaultTitle =
                        SettingsUtil.ReplacePlaceholders(context, create_record_options.DefaultTitle,
                            create_record_options.DefaultContainer, create_record_options.RecordType,
                            client.CurrentUserID);

                    context.Logger.LogInformation("Force new record is enabled, executing CreateRecord");

                    // error_message is passed by ref for CreateRecord to fill, and it is shown to
                    // the user only in the Error case below.
                    var result = client.CreateRecord(context.OwnerWindowHandle, document_path, create_record_options, true,
                        ref error_message, out var record_info);

                    context.Logger.LogInformation($"CreateRecord returned code: {result.ToString()}");
                    
                    switch (result)
                    {
                        case TrimActionResult.Cancel:
                            context.Logger.LogInformation("Create record cancelled");
                        
                            return ActionResult.Cancelled;
                        
                        case TrimActionResult.Success:
                            context.Logger.LogInformation("Create record completed");
                        
                            // record_info is read only on Success, the one branch that uses it.
                            SettingsUtil.PopulateDocumentReferences(record_info.Number, record_info.Uri, client, document_references);
					
                            return ActionResult.Success;
                        
                        case TrimActionResult.Error:
                            context.Logger.LogWarning($"Create record failed - {error_message}");
                        
                            context.LogUserErrorMessage($"Create record failed - {error_message}");
				
                            return ActionResult.Error;

                        // Any other result code is treated as a cancellation and shows no message
                        // to the user.
                        default:
                            return ActionResult.Cancelled;
                    }
                }

                // The using declaration disposes the form when the method leaves by any route,
                // including an exception.
                using var f = new Profile_Form();

                // PositionSetting is handed to the form as the setting itself rather than its
                // value, and SaveProfileFormSettings does not copy it back.
                var profile_form_settings = LoadProfileFormSettings(output_settings);
                
                if (f.ShowDialog(context, client, profile_form_settings, document_path, context.OwnerWindowHandle) ==
                    DialogResult.OK)
                {
                    SettingsUtil.PopulateDocumentReferences(f.ProfiledRecordId, f.ProfiledRecordUri, client, document_references);

                    // Values are copied back only on OK, so a cancelled form leaves the copied
                    // settings as they were.
                    SaveProfileFormSettings(profile_form_settings, output_settings);
					
                    return ActionResult.Success;
                }
				
                return ActionResult.Cancelled; // User Cancelled		
            }
            catch (Exception ex)
            {
                // The full exception text goes to the log, while the user sees only the message.
                context.Logger.LogWarning(ex, ex.ToString());
			
                context.LogUserErrorMessage($"Output document exception - {ex.Message}");
            
                return ActionResult.Error;			
            }
            finally
            {
                // Runs on every exit from the try block (success, cancel, error or exception), so
                // the connection obtained above is always released.
                _connector.ReleaseConnection(context, connection);
            }
        }

        /// <summary>
        /// Registers 14 settings, hides those the profile form manages, and subscribes the browse
        /// handler. The method always returns true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings output_settings)
        {
            output_settings.AddCheckBoxSetting(FORCE_NEW_RECORD, "Forcesave as a new record", "Check to force the creation of new records only", "True", "False", false);		

            output_settings.AddCheckBoxSetting(SHOW_REPLACE_RECORD_BUTTON, "Show the 'Replace Record' button", "Check to show the Record Replace button (default is unchecked, with the button hidden)", "True", "False", false);		
            
            output_settings.AddTextSetting(DEFAULT_CONTAINER, "Default Container", "Enter the default container for new records", ConnectorTextBoxValidations.None, "");
            
            output_settings.AddBrowseSetting(DEFAULT_RECORD_TYPE, "Default record type", "Enter the default record type name (e.g. Document) or leave blank to select from the available record types", ConnectorBrowseButtons.Default, ConnectorEditModes.ReadWrite, "");
            
            // This is the only checkbox registered with true as its last argument. The others pass
            // false.
            output_settings.AddCheckBoxSetting(DEFAULT_TITLE_TO_FILENAME, "Use Job Output File Name", "Check to use the output file name as the record title (uncheck to leave it blank)", "True", "False", true);		

            output_settings.AddCheckBoxSetting(MAKE_RECORD, "Make Record", "Persists the Make Record checkbox state for the profile form", "True", "False", false);		

            output_settings.AddTextSetting(DEFAULT_TITLE, "Default Title", "Enter the default title for new records", ConnectorTextBoxValidations.None, "");
            
            output_settings.AddTextSetting(USER_FIELD_NAME, "User Field Name", "Enter the name of the user field to populate, or leave blank", ConnectorTextBoxValidations.None, "");
                    
            output_settings.AddTextSetting(USER_FIELD_VALUE, "User Field Value", "Enter the value to apply to the user field", ConnectorTextBoxValidations.None, "");
            
            output_settings.AddTextSetting(INHERIT_SDF_VALUES, "Inherit SDF Values", "Enter the name of the system fields to inherit values from", ConnectorTextBoxValidations.None, "");
            
            output_settings.AddTextSetting(INHERIT_UDF_VALUES, "Inherit UDF Values", "Enter the name of the user fields to inherit values from", ConnectorTextBoxValidations.None, "");
            
            output_settings.AddTextSetting(NOTES_TEXT, "Append Notes", "Enter optional message to append to record notes", ConnectorTextBoxValidations.None, @"''Document_Profiled_By_PriraTor");

            output_settings.AddTextSetting(PROFILE_FORM_POSITION, "Profile Form Position", "Stores the profile form location and size", ConnectorTextBoxValidations.None, "");

            output_settings.AddTextSetting(PREVIOUS_RECORD_NUMBERS, "Previous Record Numbers", "Stores record numbers of records previously selected on the profile form", ConnectorTextBoxValidations.None, "");

            // Hidden settings are still stored and read by GetCreateRecordOptions and
            // LoadProfileFormSettings. SaveProfileFormSettings writes back all of them except the
            // form position.
            output_settings[DEFAULT_CONTAINER].Visible = false;
            output_settings[DEFAULT_TITLE].Visible = false;
            output_settings[MAKE_RECORD].Visible = false;
            output_settings[USER_FIELD_NAME].Visible = false;
            output_settings[USER_FIELD_VALUE].Visible = false;
            output_settings[INHERIT_SDF_VALUES].Visible = false;
            output_settings[INHERIT_UDF_VALUES].Visible = false;
            output_settings[PROFILE_FORM_POSITION].Visible = false;
            
            // The handler reacts only to the record-type setting. Browsing any other setting
            // leaves the value unchanged and is not cancelled.
            output_settings.SettingBrowsing += BrowsingOutputSettings;
            
            return true;
        }

        /// <summary>
        /// Opens a separate connection for each browse. Sets e.Cancel when the connection fails,
        /// when the user closes the dialog without a choice, or when an exception is thrown, and
        /// releases the connection in finally once it is open.
        /// </summary>
        private void BrowsingOutputSettings(object sender, SettingBrowsingEventArgs e)
        {
            if (!_connector.GetConnection(e.Context, e.ConnectionSettings, out var connection, out var error_message))
            {
                e.Context.LogUserErrorMessage($"Connect failed - {error_message}");
                
                e.Cancel = true;
                
                return;
            }

            try
            {
                var client = connection.ClientProxy;
            
                if (e.CurrentSetting.Id == DEFAULT_RECORD_TYPE)
                {
                    var record_type_info =
                        client.BrowseRecordTypes(RecordTypeFilters.DocumentTypes, e.Context.OwnerWindowHandle);

                    if (record_type_info != null)
                    {
                        // Stores the type name, the same form the forced path places in
                        // CreateRecordOptions.RecordType.
                        e.NewValue = record_type_info.Name;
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
        /// Reads the settings fresh on every call. The parent record uri and relationship are fixed
        /// values, not taken from settings. RecordType may come back empty, which the caller treats
        /// as a request to prompt.
        /// </summary>
        private static CreateRecordOptions GetCreateRecordOptions(ISettings output_settings)
        {
            var create_record_options = new CreateRecordOptions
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
            return create_record_options;
        }
        
        /// <summary>
        /// Copies the settings into the object the profile form works on. PreviousRecordNumbers is
        /// rebuilt from its stored comma-separated string with SplitExtended, the counterpart of
        /// the quoted join in SaveProfileFormSettings.
        /// </summary>
        private static ProfileFormSettings LoadProfileFormSettings(ISettings output_settings)
        {
            var profile_form_settings = new ProfileFormSettings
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
            return profile_form_settings;
        }

        /// <summary>
        /// Writes back every form value that LoadProfileFormSettings read, except PositionSetting,
        /// which was passed as the setting object. FORCE_NEW_RECORD is not part of the form
        /// settings and is never changed here.
        /// </summary>
        private static void SaveProfileFormSettings(ProfileFormSettings form_settings, ISettings output_settings)
        {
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
            
            // Each record number is wrapped in double quotes before the comma join, so the stored
            // string must remain readable by SplitExtended in LoadProfileFormSettings. The two
            // methods must change together.
            output_settings[PREVIOUS_RECORD_NUMBERS].Value =
                string.Join(",", form_settings.PreviousRecordNumbers.SurroundWithQuotes("\""));
        }
    }
}
