/*
 * Declares the settings for a DocuShare output action and runs that action. The settings are a
 * hidden form position, an object type, a default collection, an auto-save flag and three
 * custom-field slots. When a document is output, the settings are read into options and the
 * connector creates a web client. If the previous action left a document handle, the user is asked
 * whether to save a new version of it. Then the output dialog is shown, and its DocumentPath is
 * recorded as a document reference. A browse handler fills in the object type and collection
 * settings from live pickers, using the same connector.
 */
using PriraTor.Connectors.DocuShare.Common;
using PriraTor.Connectors.DocuShare.Library;
using PriraTor.Connectors.DocuShare.UI.Forms;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace PriraTor.Connectors.DocuShare.Client
{
    /// <summary>
    /// Host-facing implementation of IJobOutputDocument. SettingDefinitions declares what the user
    /// configures, and OutputDocument turns those stored settings into options, then runs the
    /// upload dialog.
    /// </summary>
    class JobOutputDocumentProvider : IJobOutputDocument
    {
        /// <summary>
        /// Hidden setting whose ISetting object is handed to the window manager as the dialog
        /// position. It never appears in the settings UI.
        /// </summary>
        private const string FORM_POSITION = "FormPosition";

        private const string OBJECT_TYPE = "ObjectType";
        private const string DEFAULT_COLLECTION = "DefaultCollection";
        private const string AUTO_SAVE_DOCUMENT = "AutoSaveDocument";

        /// <summary>
        /// The three custom-field slots share one naming scheme that differs only by a digit. Each
        /// key must be declared in SettingDefinitions and read in LoadOutputOptions, so adding or
        /// removing a slot means editing both places.
        /// </summary>
        private const string CUSTOM_FIELD_NAME1 = "CustomFieldName1";
        private const string CUSTOM_FIELD_TYPE1 = "CustomFieldType1";
        private const string CUSTOM_FIELD_VALUE1 = "CustomFieldDefaultValues1";
        private const string CUSTOM_FIELD_MAXLENGTH1 = "CustomFieldMaxLength1";
        private const string CUSTOM_FIELD_MANDATORY1 = "CustomFieldMandatory1";

        private const string CUSTOM_FIELD_NAME2 = "CustomFieldName2";
        private const string CUSTOM_FIELD_TYPE2 = "CustomFieldType2";
        private const string CUSTOM_FIELD_VALUE2 = "CustomFieldDefaultValues2";
        private const string CUSTOM_FIELD_MAXLENGTH2 = "CustomFieldMaxLength2";
        private const string CUSTOM_FIELD_MANDATORY2 = "CustomFieldMandatory2";

        private const string CUSTOM_FIELD_NAME3 = "CustomFieldName3";
        private const string CUSTOM_FIELD_TYPE3 = "CustomFieldType3";
        private const string CUSTOM_FIELD_VALUE3 = "CustomFieldDefaultValues3";
        private const string CUSTOM_FIELD_MAXLENGTH3 = "CustomFieldMaxLength3";
        private const string CUSTOM_FIELD_MANDATORY3 = "CustomFieldMandatory3";

        /// <summary>
        /// Accepted values for the Type settings. FieldTypeToPropertyType compares against them
        /// with a case-sensitive switch, so user input must match exactly.
        /// </summary>
        private const string FIELD_TYPE_BOOLEAN = "Boolean";
        private const string FIELD_TYPE_CURRENCY = "Currency";
        private const string FIELD_TYPE_DATE = "Date";
        private const string FIELD_TYPE_EMAIL = "Email";
        private const string FIELD_TYPE_FLOAT = "Float";
        private const string FIELD_TYPE_INTEGER = "Integer";
        private const string FIELD_TYPE_MENU = "Menu";
        private const string FIELD_TYPE_STRING = "String";
        private const string FIELD_TYPE_URL = "URL";

        /// <summary>
        /// Used by both OutputDocument and OnBrowseSetting to build a WebClient from the connection
        /// settings.
        /// </summary>
        private readonly Connector _connector;

        public JobOutputDocumentProvider(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings output_settings)
        {
            // Routes browse-button clicks on these settings to OnBrowseSetting. Only OBJECT_TYPE
            // and DEFAULT_COLLECTION get any behaviour there.
            output_settings.SettingBrowsing += OnBrowseSetting;

            output_settings.AddTextSetting(FORM_POSITION, "Form Position", "", ConnectorTextBoxValidations.None, "");

            // Defaults to "Document", which is the same entry the browse picker appends to the
            // server's custom classes.
            output_settings.AddBrowseSetting(OBJECT_TYPE, "Object Type", "Enter the type of DocuShare object (e.g. Document , or a custom object like Mortgage or Invoices)", ConnectorBrowseButtons.Normal, ConnectorEditModes.Default, "Document");
            output_settings.AddBrowseSetting(DEFAULT_COLLECTION, "Default Collection", "Enter the collection details as \"Collection Name -cf Handle Number\" (e.g. Test -cf 20)", ConnectorBrowseButtons.Normal, ConnectorEditModes.Default, "");
            output_settings.AddCheckBoxSetting(AUTO_SAVE_DOCUMENT, "Auto Save Document", "Check to automatically save documents into DocuShare using the default values", "true", "false", false);

            output_settings.AddTextSetting(CUSTOM_FIELD_NAME1, "Custom Field 1: Name", "Enter a custom field name here. Note that field names are case-sensitive.", ConnectorTextBoxValidations.None, "");
            output_settings.AddTextSetting(CUSTOM_FIELD_TYPE1, "Custom Field 1: Type", "Choose the custom field type", ConnectorTextBoxValidations.None, FIELD_TYPE_STRING);
            output_settings.AddTextSetting(CUSTOM_FIELD_VALUE1, "Custom Field 1: Default Values", "Enter value or a list of values", ConnectorTextBoxValidations.None, "");
            // Max Length is numeric-validated with default "0", because LoadOutputOptions reads it
            // with int.Parse. That call throws on an empty or non-numeric value, and
            // OutputDocument then catches the exception and returns Fail.
            output_settings.AddTextSetting(CUSTOM_FIELD_MAXLENGTH1, "Custom Field 1: Max Length", "Enter the maximum length of the custom field value here", ConnectorTextBoxValidations.Numeric, "0");
            output_settings.AddCheckBoxSetting(CUSTOM_FIELD_MANDATORY1, "Custom Field 1: Mandatory", "Check to make this custom field mandatory", "true", "false", false);

            output_settings.AddTextSetting(CUSTOM_FIELD_NAME2, "Custom Field 2: Name", "Enter a custom field name here. Note that field names are case-sensitive.", ConnectorTextBoxValidations.None, "");
            output_settings.AddTextSetting(CUSTOM_FIELD_TYPE2, "Custom Field 2: Type", "Choose the custom field type", ConnectorTextBoxValidations.None, FIELD_TYPE_STRING);
            output_settings.AddTextSetting(CUSTOM_FIELD_VALUE2, "Custom Field 2: Default Value", "Enter value or a list of values", ConnectorTextBoxValidations.None, "");
            output_settings.AddTextSetting(CUSTOM_FIELD_MAXLENGTH2, "Custom Field 2: Max Length", "Enter the maximum length of the custom field value here", ConnectorTextBoxValidations.Numeric, "0");
            output_settings.AddCheckBoxSetting(CUSTOM_FIELD_MANDATORY2, "Custom Field 2: Mandatory", "Check to make this custom field mandatory", "true", "false", false);

            output_settings.AddTextSetting(CUSTOM_FIELD_NAME3, "Custom Field 3: Name", "Enter a custom field name here. Note that field names are case-sensitive.", ConnectorTextBoxValidations.None, "");
            output_settings.AddTextSetting(CUSTOM_FIELD_TYPE3, "Custom Field 3: Type", "Choose the custom field type", ConnectorTextBoxValidations.None, FIELD_TYPE_STRING);
            output_settings.AddTextSetting(CUSTOM_FIELD_VALUE3, "Custom Field 3: Default Values", "Enter value or a list of values", ConnectorTextBoxValidations.None, "");
            output_settings.AddTextSetting(CUSTOM_FIELD_MAXLENGTH3, "Custom Field 3: Max Length", "Enter the maximum length of the custom field value here", ConnectorTextBoxValidations.Numeric, "0");
            output_settings.AddCheckBoxSetting(CUSTOM_FIELD_MANDATORY3, "Custom Field 3: Mandatory", "Check to make this custom field mandatory", "true", "false", false);

            // Hidden once all settings are added, so the position can still be persisted through
            // the settings store without the user editing it.
            output_settings[FORM_POSITION].Visible = false;

            // The final result and any further settings come from OutputFormSettings, which also
            // gets its own view of output_settings in OutputDocument.
            return OutputFormSettings.SettingDefinitions(context, output_settings);
        }

        /// <summary>
        /// Keeps the ISetting object itself rather than its Value, so ShowDialog receives the
        /// setting for the form position.
        /// </summary>
        private static JobOutputDocumentProviderSettings LoadSettings(ISettings action_settings)
        {
            var action_provider_settings = new JobOutputDocumentProviderSettings
            {
                FormPosition = action_settings[FORM_POSITION]
            };

            return action_provider_settings;
        }

        /// <summary>
        /// Builds the upload options from the stored settings. Each custom field is converted
        /// through FieldTypeToPropertyType and int.Parse, either of which can throw for a bad slot
        /// even if that slot's name is empty.
        /// </summary>
        private static OutputDocumentOptions LoadOutputOptions(ISettings action_settings)
        {
            var settings = new OutputDocumentOptions();
            settings.ObjectType = action_settings[OBJECT_TYPE].Value;
            settings.DefaultCollection = action_settings[DEFAULT_COLLECTION].Value;
            settings.AutoSaveDocument = action_settings[AUTO_SAVE_DOCUMENT].Checked;

            // DefaultValues splits on ";" and drops empty entries, and a null value is treated as
            // "". For example, "Red;;Blue;" yields ["Red", "Blue"], and an empty setting yields an
            // empty array.
            settings.CustomField1 = new OutputFieldOptions
            {
                FieldName = action_settings[CUSTOM_FIELD_NAME1].Value,
                FieldType = FieldTypeToPropertyType(action_settings[CUSTOM_FIELD_TYPE1].Value),
                DefaultValues = (action_settings[CUSTOM_FIELD_VALUE1].Value ?? "").Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries),
                MaxLength = int.Parse(action_settings[CUSTOM_FIELD_MAXLENGTH1].Value),
                Mandatory = action_settings[CUSTOM_FIELD_MANDATORY1].Checked
            };

            settings.CustomField2 = new OutputFieldOptions
            {
                FieldName = action_settings[CUSTOM_FIELD_NAME2].Value,
                FieldType = FieldTypeToPropertyType(action_settings[CUSTOM_FIELD_TYPE2].Value),
                DefaultValues = (action_settings[CUSTOM_FIELD_VALUE2].Value ?? "").Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries),
                MaxLength = int.Parse(action_settings[CUSTOM_FIELD_MAXLENGTH2].Value),
                Mandatory = action_settings[CUSTOM_FIELD_MANDATORY2].Checked
            };

            settings.CustomField3 = new OutputFieldOptions
            {
                FieldName = action_settings[CUSTOM_FIELD_NAME3].Value,
                FieldType = FieldTypeToPropertyType(action_settings[CUSTOM_FIELD_TYPE3].Value),
                DefaultValues = (action_settings[CUSTOM_FIELD_VALUE3].Value ?? "").Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries),
                MaxLength = int.Parse(action_settings[CUSTOM_FIELD_MAXLENGTH3].Value),
                Mandatory = action_settings[CUSTOM_FIELD_MANDATORY3].Checked
            };

            return settings;
        }

        /// <summary>
        /// Order matters here. Settings and options are parsed first, so malformed settings fail
        /// before any connection. The client comes next, then the new-version question, then the
        /// modal form. Any exception ends in Fail after being logged for both the developer and the
        /// user.
        /// </summary>
        public ActionResult OutputDocument(IContext context, ISettings connection_settings, ISettings output_settings, string document_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
        {
            try
            {
                JobOutputDocumentProviderSettings action_provider_settings = LoadSettings(output_settings);

                OutputFormSettings formSettings = new OutputFormSettings(output_settings);
                context.Logger.LogInformation("Loading output settings");
                OutputDocumentOptions outputOptions = LoadOutputOptions(output_settings);

                WebClient webClient;
                // If the connector cannot create a client, the action fails without showing any
                // UI.
                if (!_connector.CreateClient(context, connection_settings, out webClient))
                {
                    return ActionResult.Fail;
                }

                // Only the first previous reference is considered. Its InternalValue becomes the
                // handle that the form may version.
                bool askUpdateExisting = false;
                string documentHandle = "";
                if (context.PreviousDocumentReferences.Count > 0)
                {
                    documentHandle = context.PreviousDocumentReferences[0].InternalValue;
                }
                // The question is asked only when a handle exists. With no previous reference, or
                // an empty InternalValue, askUpdateExisting stays false and the handle stays "".
                if (!string.IsNullOrEmpty(documentHandle))
                {
                    // A blocking Yes/No prompt: Yes means save as a new version of that handle, No
                    // means save as a new document.
                    askUpdateExisting = MessageBox.Show("Do you want to save this as a new version of the document you just imported from DocuShare? (Yes, or No to save as a new document)", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
                }

                // The combiner service from the host is passed into the form along with the client
                // and options.
                IDocumentCombiner combiner = context.GetService<IDocumentCombiner>();

                // The using block disposes the form whether the dialog is accepted or not.
                using (OutputDocument_Form form = new OutputDocument_Form(context.Logger, webClient, combiner, outputOptions, formSettings, document_path, askUpdateExisting, documentHandle))
                {
                    context.Logger.LogInformation("Showing Output Document Form");
                    // Shown through the host's window manager with the hidden position setting,
                    // centred on the host's owner window.
                    if (context.GetService<IWindowManager>().ShowDialog(form, action_provider_settings.FormPosition, context.OwnerWindowHandle, WindowStartupLocation.CenterOwner) == DialogResult.OK)
                    {
                        string result = form.DocumentPath;
                        context.Logger.LogDebug("Adding document reference: DocumentId=" + result);

                        // The form's DocumentPath is stored under the key "DOCID" as all three
                        // values of an External reference.
                        document_references.Add("DOCID", "Document ID", result, result, result, DocumentReferenceTypes.External);

                        return ActionResult.Success;
                    }
                }

                // Reached when the dialog closes with anything other than OK.
                return ActionResult.Cancelled;
            }
            catch (Exception ex)
            {
                // The full exception goes to the log, and only the message is shown to the user.
                // Control then falls through to the final Fail.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("OutputDocument Ex: " + ex.Message);
            }

            return ActionResult.Fail;
        }

        /// <summary>
        /// Handles browse clicks during settings editing. A picked value goes into e.NewValue, and
        /// setting e.Cancel leaves the setting unchanged. Failure to create a client or any
        /// exception cancels the browse.
        /// </summary>
        protected void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                WebClient webClient;
                if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out webClient))
                {
                    e.Cancel = true;
                    return;
                }

                // Setting ids other than the two handled here fall through the switch, leaving e
                // untouched.
                switch (e.CurrentSetting.Id)
                {
                    case OBJECT_TYPE:

                        // Fetches the server's custom class names. If Success is false, the case
                        // breaks without setting NewValue or Cancel.
                        ClientResult<List<string>> result = webClient.GetCustomClasses();

                        if (result.Success)
                        {
                            // "Document" is appended after the custom classes, so it appears last
                            // in the picker list.
                            result.Value.Add("Document");

                            using (ChooseFromList_Form form = new ChooseFromList_Form("Choose Document Type", result.Value.ToArray(), true, ""))
                            {
                                e.Context.Logger.LogInformation("Showing Choose From List Form");
                                // Cancelling the picker sets e.Cancel, so the setting keeps its
                                // previous value.
                                if (form.ShowDialog() == DialogResult.OK)
                                {
                                    e.NewValue = form.SelectedItem;
                                }
                                else
                                {
                                    e.Cancel = true;
                                }
                            }
                        }
                        break;

                    case DEFAULT_COLLECTION:
                        // The browser is limited to selecting existing collections, with creation
                        // disabled, and returns only the chosen object.
                        BrowseCollectionsParams paramsDefaultCollections = new BrowseCollectionsParams
                        {
                            FormCaption = "Select Default Collection",
                            CanSelectCollections = true,
                            CanCreateCollections = false,
                            SearchFormReturnType = SearchFormReturnType.SelectedObjectOnly
                        };

                        using (BrowseCollections_Form form = new BrowseCollections_Form(e.Context.Logger, webClient, paramsDefaultCollections))
                        {
                            e.Context.Logger.LogInformation("Showing Browse Collections Form");
                            if (form.ShowDialog() == DialogResult.OK)
                            {
                                e.Context.Logger.LogInformation("Item returned = " + form.SelectedItem.Handle);
                                // Stores the selected item's Handle as the setting value, rather
                                // than its name.
                                e.NewValue = form.SelectedItem.Handle;
                            }
                            else
                            {
                                e.Cancel = true;
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage("OnBrowseSetting Ex: " + ex.Message);
                // Cancels the browse after reporting the error, so a failed lookup never writes a
                // partial value.
                e.Cancel = true;
            }

        }

        /// <summary>
        /// Maps a Type setting string to PropertyTypes using an exact, case-sensitive match. For
        /// example, "Integer" maps to PropertyTypes.Integer. Input such as "integer", "", or null
        /// reaches the throw, and the caller reports it.
        /// </summary>
        private static PropertyTypes FieldTypeToPropertyType(string field_type)
        {
            // Boolean, Currency, Date, Email, Float, Integer, Menu, String, URL
            switch (field_type)
            {
                case FIELD_TYPE_BOOLEAN: return PropertyTypes.Boolean;
                case FIELD_TYPE_CURRENCY: return PropertyTypes.Currency;
                case FIELD_TYPE_DATE: return PropertyTypes.Date;
                case FIELD_TYPE_EMAIL: return PropertyTypes.Email;
                case FIELD_TYPE_FLOAT: return PropertyTypes.Float;
                case FIELD_TYPE_INTEGER:return PropertyTypes.Integer;
                case FIELD_TYPE_MENU: return PropertyTypes.Menu;
                case FIELD_TYPE_STRING: return PropertyTypes.String;
                case FIELD_TYPE_URL:  return PropertyTypes.Url;
            }
            throw new Exception("Field type is not supported");
        }
    }

    /// <summary>
    /// Holds the raw ISetting objects that OutputDocument needs beyond the parsed options.
    /// Currently that is only the form position.
    /// </summary>
    internal class JobOutputDocumentProviderSettings
    {
        public ISetting FormPosition { get; set; }
    }
}
