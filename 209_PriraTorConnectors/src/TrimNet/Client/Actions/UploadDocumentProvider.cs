/*
 * Declares the upload side of a records-manager connector. It defines the upload fields and
 * settings, fills field values through browse dialogs, and sends a scanned document into the
 * records system. BrowseStaticFieldValue, GetCustomUploadFields, UploadDocument and the settings
 * browse handler each get a Connection from the injected IClientFactory and release it in a
 * finally block, so the connection does not outlive the call. UploadDocument first replaces
 * placeholders and converts the fields into an IUploadFieldDictionary. It then picks one path from
 * the first filled parent-record field (replace, append, prepend, revise or rendition), falls back
 * to creating a new record, and afterwards links any related records. The field-name literals
 * added in GetBuiltinUploadFields are the same strings the other methods switch on, so they must
 * stay in step across the class.
 */
namespace PriraTor.Connectors.TrimNet.Client.Actions;

using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.TrimNet.Common;
using PriraTor.Connectors.TrimNet.Forms;
using PriraTor.Connectors.TrimNet.Library;
using PriraTor.Connectors.TrimNet.Library.Extensions;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

/// <summary>
/// Implements IUploadDocument and keeps no per-upload state in fields, only the client factory and
/// constant name tables; everything an upload needs is passed in or fetched per call.
/// </summary>
internal class UploadDocumentProvider : IUploadDocument
{
    /// <summary>
    /// Rejects a null factory at construction so every later GetConnection and ReleaseConnection
    /// call can rely on it.
    /// </summary>
    public UploadDocumentProvider(IClientFactory connector)
    {
        _connector = connector ?? throw new ArgumentNullException(nameof(connector));
    }

    /// <summary>
    /// Source of server connections; each method that talks to the server acquires one here and
    /// hands it back through ReleaseConnection.
    /// </summary>
    private readonly IClientFactory _connector;

    /// <summary>
    /// Ids of the upload settings registered in SettingDefinitions and read back by indexer in
    /// UploadDocument and BrowsingUploadSettings; keeping them as constants means a renamed id
    /// changes in every place at once.
    /// </summary>
    const string CONTAINER_RECORD_TYPE = "ContainerRecordTypeName";
    const string CREATE_MISSING_CONTAINERS = "CreateMissingContainers";
    const string BYPASS_DOCUMENT_UPLOAD = "BypassDocumentUpload";
    const string ATTACH_DOCUMENT_TO_RECORD = "AttachDocumentToRecord";
    const string LATEST_FILE_PART_WHEN_CLOSED = "LatestFilePartWhenClosed";

    /// <summary>
    /// Full list of upload field type names, offered as AvailableFieldTypes and used as the allowed
    /// types for most built-in fields.
    /// </summary>
    private readonly string[] FIELD_TYPES = UploadFieldTypeNames.GetAllTypes();

    /// <summary>
    /// Narrower allowed-type lists for fields whose value must be text, a whole number, a date or a
    /// location; they limit which type the user may pick for such a field.
    /// </summary>
    private readonly string[] STRING_UPLOAD_FIELD_TYPES = new string[] { "String" };
    private readonly string[] INTEGER_UPLOAD_FIELD_TYPES = new string[] { "Integer" };
    private readonly string[] DATE_UPLOAD_FIELD_TYPES = new string[] { "Date", "Date/Time" };
    private readonly string[] LOCATION_UPLOAD_FIELD_TYPES = new string[] { "Location", "Location Barcode" };

    /// <summary>
    /// Delimiters for the Create Related Records value parsed by CreateRelatedRecords: '##'
    /// separates records, '||' separates a record's parts and its fields, and '::' separates a
    /// field's name, value and optional type.
    /// </summary>
    const string RECORD_DELIMITER = "##";
    const string RECORD_PART_DELIMITER = "||";
    const string FIELD_DELIMITER = "::";

    /// <summary>
    /// Opens the browse dialog that matches field_name and writes the chosen value into
    /// field_value. For multi-value fields (the first group of locations, record actions, security
    /// caveats), an existing value triggers an Append/Overwrite/Cancel prompt; other fields are
    /// simply replaced. Any exception is logged and reported as Failure.
    /// </summary>
    public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
    {
        Connection connection;
        string error_message;
        // On connect failure the method returns before the try block, so there is no connection to
        // release.
        if (!_connector.GetConnection(context, connection_settings, out connection, out error_message))
        {
            context.LogUserErrorMessage("Connect failed - " + error_message);
            return ActionResult.Failure;
        }

        try
        {
            IRecordsManagerClient client_proxy = connection.ClientProxy;
            // appendPrompt marks fields that can hold several values; appendMsg is the question
            // shown when such a field already has one.
            bool appendPrompt = false;
            string appendMsg = "";
            // Stays empty unless a branch sets it; the null-conditional reads below make it null
            // when a dialog is closed without a choice.
            string selected_value = "";
            try
            {
                switch (field_name)
                {
                    case "Alternative Container":
                    case "Container":
                    case "Container New":
                        // Containers are stored by record number, whereas classifications below
                        // are stored by title.
                        var container_record_info = client_proxy.BrowseContainers(context.OwnerWindowHandle);
                        selected_value = container_record_info?.Number;
                        break;
                    case "Classification":
                    case "Container New Classification":
                        var classification_record_info = client_proxy.BrowseClassifications(context.OwnerWindowHandle);
                        selected_value = classification_record_info?.Title;
                        break;
                    // These location fields may carry several locations, so they ask whether to
                    // append when the field already has a value.
                    case "AuthorLoc":
                    case "ClientLoc":
                    case "AddresseeLoc":
                    case "OtherLoc":
                    case "Custom1Loc":
                    case "Custom2Loc":
                    case "Custom3Loc":
                    case "Custom4Loc":
                    case "Custom5Loc":
                    case "Custom6Loc":
                    case "Custom7Loc":
                    case "Custom8Loc":
                    case "Custom9Loc":
                    case "Custom10Loc":
                        appendPrompt = true;
                        appendMsg = "Existing Record Action Value Detected";
                        var location_dialog_options = CreateDefaultLocationDialogOptions();
                        var author_loc_info = client_proxy.BrowseLocations(location_dialog_options, context.OwnerWindowHandle);
                        if (author_loc_info != null)
                        {
                            // GetLocationString turns the picked location into the text stored in
                            // the field; a null pick leaves selected_value empty.
                            selected_value = CommonFunctions.GetLocationString(author_loc_info);
                        }
                        break;
                    // Single-location fields use the same dialog, but the result replaces any
                    // existing value without a prompt.
                    case "OwnerLoc":
                    case "CurrentLoc":
                    case "HomeLoc":
                    case "PrimaryContactLoc":
                        var c_location_dialog_options = CreateDefaultLocationDialogOptions();
                        var d_loc_info = client_proxy.BrowseLocations(c_location_dialog_options, context.OwnerWindowHandle);
                        if (d_loc_info != null)
                        {
                            selected_value = CommonFunctions.GetLocationString(d_loc_info);
                        }
                        break;
                    case "Record Action":
                    case "Container New Record Action":
                        // The form is disposed after ShowDialog; selected_value comes back through
                        // its out parameter, and record actions are treated as appendable.
                        using (var h = new RecordAction_Form())
                        {
                            var values = new RecordActionFormSettings
                            {
                                LocationOptions = CreateDefaultLocationDialogOptions()
                            };

                            h.ShowDialog(context, client_proxy, values, context.OwnerWindowHandle, out selected_value);
                        }

                        appendPrompt = true;
                        appendMsg = "Existing Record Action Value Detected";
                        break;
                    case "Record Type":
                        // Only document record types are offered here, unlike the container-type
                        // filter used for the Container Record Type setting.
                        var record_type_info = client_proxy.BrowseRecordTypes(RecordTypeFilters.DocumentTypes, context.OwnerWindowHandle);
                        selected_value = record_type_info?.Name;
                        break;
                    case "Container Retention Schedule":
                    case "Retention Schedule":
                    case "Container New Retention Schedule":
                        var f_retention_schedule_info = client_proxy.BrowseRetentionSchedules(context.OwnerWindowHandle);
                        selected_value = f_retention_schedule_info?.Name;
                        break;
                    case "Security Caveat":
                        var security_caveats = client_proxy.BrowseSecurityCaveats(context.OwnerWindowHandle);
                        // Several caveats can be picked at once; JoinSecurityCaveats folds them
                        // into the single string stored in the field.
                        var security_caveat = CommonFunctions.JoinSecurityCaveats(security_caveats);
                        selected_value = security_caveat;
                        appendPrompt = true;
                        appendMsg = "Existing Security Caveats Detected";
                        break;
                    case "Security Level":
                        var security_level_info = client_proxy.BrowseSecurityLevels(context.OwnerWindowHandle);
                        selected_value = security_level_info?.Name;
                        break;
                    case "TR5 Output Path":
#pragma warning disable CA1416 // This call site is reachable on all platforms
                        // A plain folder picker shown without the owner handle; cancelling it
                        // leaves selected_value empty. The break sits inside the using block, and
                        // leaving the block still disposes the dialog.
                        using (var folderBrowserDialog_outputPath = new FolderBrowserDialog())
#pragma warning restore CA1416
                        {
#pragma warning disable CA1416 // This call site is reachable on all platforms
                            folderBrowserDialog_outputPath.Description = "Select a destination folder";

                            if (folderBrowserDialog_outputPath.ShowDialog() == DialogResult.OK)
                            {
                                selected_value = folderBrowserDialog_outputPath.SelectedPath;
                            }
                            break;
#pragma warning restore CA1416
                        }
                    case "Workflow Template":
                        var wft_info = client_proxy.BrowseWorkflowTemplates(context.OwnerWindowHandle);
                        selected_value = wft_info?.Name;
                        break;
                    // Any other name is treated as a user field of the record type: its definition
                    // is looked up for the record type currently entered, and only fields tied to
                    // a lookup set get a browse dialog.
                    default:
                        context.Logger.LogInformation("Getting definition for field: " + field_name);
                        // Relies on the Record Type field being in the set; GetBuiltinUploadFields
                        // adds it with 'Document' as its default.
                        var record_type = current_field_set.Fields["Record Type"].Value;

                        //Getting record type user fields so we can determine if a browse action is necessary; for example browsing a users or lookup
                        var customfield_def = GetRecordTypeUserField(context, client_proxy, field_name, record_type);

                        // A null definition means no user field matched, or the lookup threw and
                        // GetRecordTypeUserField has already reported it.
                        if (customfield_def != null && !string.IsNullOrEmpty(customfield_def.LookupSet))
                        {
                            // BrowseLookupSetItems returns the chosen item's text directly, so no
                            // further mapping is needed.
                            selected_value = client_proxy.BrowseLookupSetItems(customfield_def.LookupSet, context.OwnerWindowHandle);
                        }
                        else
                        {
                            // Names that are neither built-in nor lookup-backed have no dialog;
                            // the field is cleared and the method still returns Success.
                            context.Logger.LogWarning("Unhandled custom property: " + field_name);
                            selected_value = "";
                        }

                        break;
                }
            }
            finally
            {
                // Runs after every dialog, even when a browse throws, to bring the owner window
                // back to the front.
                ForegroundWindowSetter.Set(context.OwnerWindowHandle);
            }

            // The prompt appears only when both the new and the existing value are non-empty and
            // the field is appendable. Otherwise the new selection replaces the old value, even
            // when the selection is empty or null.
            if ((!string.IsNullOrEmpty(selected_value)) && (!string.IsNullOrEmpty(field_value)) && appendPrompt)
            {
                var buttons = new List<CustomMessageBoxButton>();
                buttons.Add(new CustomMessageBoxButton("_Append To", "", true));
                buttons.Add(new CustomMessageBoxButton("_Overwrite", "", true));
                buttons.Add(new CustomMessageBoxButton("_Cancel", "", true));
                var tools = context.GetService<Sdk.UI.IFormTools>();
                // The returned index follows the order of the buttons list: 0 is Append To, 1 is
                // Overwrite, and any other result, Cancel included, clears the field.
                int button_result = tools.ShowCustomMessageBox("", appendMsg, buttons, CustomMessageBoxIcons.QuestionIcon, 0, 2, context.OwnerWindowHandle);
                switch (button_result)
                {
                    case 0:
                        // Values are joined with '|||', so an existing 'A' plus a new pick 'B'
                        // becomes 'A|||B'.
                        field_value += "|||" + selected_value;
                        break;
                    case 1:
                        field_value = selected_value;
                        break;
                    default:
                        field_value = "";
                        break;
                }
            }
            else
            {
                field_value = selected_value;
            }

            return ActionResult.Success;
        }
        catch (Exception e)
        {
            // The full exception goes to the log; the user sees only its message.
            context.Logger.LogWarning(e, e.ToString());
            context.LogUserErrorMessage("Browse static field value exception - " + e.Message);
            return ActionResult.Failure;
        }
        finally
        {
            // Releases the connection on success, failure and exception alike, but only after a
            // connect that succeeded.
            _connector.ReleaseConnection(context, connection);
        }
    }

    /// <summary>
    /// Builds new options on each call, so every location dialog starts with active, inactive,
    /// internal and external locations visible and all initially selected.
    /// </summary>
    static LocationDialogOptions CreateDefaultLocationDialogOptions()
    {
        return new LocationDialogOptions()
        {
            ShowActiveLocations = true,
            ShowInactiveLocations = true,
            ShowInternalLocations = true,
            ShowExternalLocations = true,
            InitialSelection = LocationSelections.SelectAll,
        };
    }

    /// <summary>
    /// Finds the user field of a record type whose name matches field_name, ignoring case under the
    /// current culture, and returns the first match. Returns null when nothing matches, when the
    /// server returns no fields, or when the call throws. An exception is logged and shown to the
    /// user rather than rethrown, so the browse can continue to its empty-value branch.
    /// </summary>
    private FieldDefinitionInfo GetRecordTypeUserField(IContext context, IRecordsManagerClient client_proxy, string field_name, string record_type_name)
    {
        try
        {
            var userFields = client_proxy.GetRecordTypeUserFields(record_type_name);
            if (userFields != null)
            {
                foreach (FieldDefinitionInfo field in userFields)
                {
                    if (string.Equals(field.Name, field_name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return field;
                    }
                }
            }
        }
        catch (Exception e)
        {
            context.Logger.LogWarning(e, e.ToString());
            context.LogUserErrorMessage("Get record type fields error - " + e.Message);
        }

        return null;
    }

    /// <summary>
    /// This method returns a set of upload receptacles, representing UI form fields that can be filled in by the 
    /// user in PriraTor, and then used to set metadata when the document is uploaded to TRIM.
    /// 
    /// (TRIM Connector - Use this method to add/read TRIM metadata fields into the PriraTor upload Object.)
    /// 
    /// This is a built-in method that adds common TRIM fields that exist in TRIM in-built, with a number of generic wildcard fields as well. 
    /// </summary>
    /// <param name="context"></param>
    /// <param name="connection_settings"></param>
    /// <param name="upload_settings"></param>
    /// <param name="upload_field_set"></param>
    /// <returns></returns>
    public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
    {
        // Lets users enter field names not declared here; such names reach
        // BrowseStaticFieldValue's default branch and are converted and uploaded like any other
        // field.
        upload_field_set.AvailableFieldTypes = this.FIELD_TYPES;
        upload_field_set.AllowArbitraryFieldNameEntry = true;
        //Do not remove these fields as most of the basestation logic references these fields directly
        upload_field_set.AddField("Title", "", false, this.STRING_UPLOAD_FIELD_TYPES, other_required: ValueRequiredTypes.Always);
        upload_field_set.AddField("Title (Structured Part)", "", false, this.STRING_UPLOAD_FIELD_TYPES, other_required: ValueRequiredTypes.PageOnly);
        // Record Type defaults to 'Document'; BrowseStaticFieldValue's default branch and
        // GetCustomUploadFields both read this field's value to find user field definitions.
        upload_field_set.AddField("Record Type", "Document", true, this.STRING_UPLOAD_FIELD_TYPES, other_required: ValueRequiredTypes.BatchOnly, has_value: true);
        // Each field marked has_value here has a matching case in BrowseStaticFieldValue, which
        // supplies its browse dialog; location fields default to the 'Location' type.
        upload_field_set.AddField("AddresseeLoc", "", false, this.LOCATION_UPLOAD_FIELD_TYPES, "Location", has_value: true);
        upload_field_set.AddField("Alternative Container", "", false, this.STRING_UPLOAD_FIELD_TYPES, has_value: true);
        upload_field_set.AddField("AuthorLoc", "", false, this.LOCATION_UPLOAD_FIELD_TYPES, "Location", has_value: true);
        upload_field_set.AddField("AutoLoc", "", false, this.LOCATION_UPLOAD_FIELD_TYPES, "Location");
        upload_field_set.AddField("Classification", "", false, this.FIELD_TYPES, has_value: true);
        upload_field_set.AddField("ClientLoc", "", false, this.LOCATION_UPLOAD_FIELD_TYPES, "Location", has_value: true);
        // Container and barcode fields accept every type. The parent-record names further down
        // (Record, Record Barcode, Record To Replace and the like) are the ones
        // GetUploadParentRecordField and UploadDocument switch on.
        upload_field_set.AddField("Container", "", false, this.FIELD_TYPES, has_value: true);
        upload_field_set.AddField("Container Barcode", "", false, this.FIELD_TYPES);
        upload_field_set.AddField("Container Barcode/Record Barcode", "", false, this.FIELD_TYPES);
        upload_field_set.AddField("Container Retention Schedule", "", false, this.FIELD_TYPES, has_value: true);
        upload_field_set.AddField("Container New", "", false, this.FIELD_TYPES);
        upload_field_set.AddField("Container New Access Controls", "", false, this.FIELD_TYPES);
        upload_field_set.AddField("Container New Classification", "", false, this.FIELD_TYPES, has_value: true);
        upload_field_set.AddField("Container New Field", "", false, this.FIELD_TYPES);
        upload_field_set.AddField("Container New Retention Schedule", "", false, this.FIELD_TYPES, has_value: true);
        upload_field_set.AddField("Container New Record Action", "", false, this.FIELD_TYPES, has_value: true);
        // Holds the '##', '||' and '::' formatted text that UploadDocument reads by this exact
        // name and passes to CreateRelatedRecords after a successful upload.
        upload_field_set.AddField("Create Related Records", "", false, this.FIELD_TYPES);
        upload_field_set.AddField("CurrentLoc", "", false, this.LOCATION_UPLOAD_FIELD_TYPES, "Location", has_value: true);
        upload_field_set.AddField("Custom1Loc", "", false, this.LOCATION_UPLOAD_FIELD_TYPES, "Location", has_value: true);
        upload_field_set.AddField("Custom2Loc", "", false, this.LOCATION_UPLOAD_FIELD_TYPES, "Location", has_value: true);
        upload_field_set.AddField("Custom3Loc", "", false, this.LOCATION_UPLOAD_FIELD_TYPES, "Location", has_value: true);
        upload_field_set.AddField("Custom4Loc", "", false, this.LOCATION_UPLOAD_FIELD_TYPES, "Location", has_value: true);
        upload_field_set.AddField("Custom5Loc", "", false, this.LOCATION_UPLOAD_FIELD_TYPES, "Location", has_value: true);
        upload_field_set.AddField("Custom6Loc", "", false, this.LOCATION_UPLOAD_FIELD_TYPES, "Location", has_value: true);
        upload_field_set.AddField("Custom7Loc", "", false, this.LOCATION_UPLOAD_FIELD_TYPES, "Location", has_value: true);
        upload_field_set.AddField("Custom8Loc", "", false, this.LOCATION_UPLOAD_FIELD_TYPES, "Location", has_value: true);
        upload_field_set.AddField("Custom9Loc", "", false, this.LOCATION_UPLOAD_FIELD_TYPES, "Location", has_value: true);
        upload_field_set.AddField("Custom10Loc", "", false, this.LOCATION_UPLOAD_FIELD_TYPES, "Location", has_value: true);
        // Date fields may only be Date or Date/Time and default to Date/Time.
        upload_field_set.AddField("Date Created", "", false, this.DATE_UPLOAD_FIELD_TYPES, "Date/Time");
        upload_field_set.AddField("Date Due", "", false, this.DATE_UPLOAD_FIELD_TYPES, "Date/Time");
        upload_field_set.AddField("External ID", "", false, this.FIELD_TYPES);
        upload_field_set.AddField("Enclosed", "", false, this.FIELD_TYPES, "Boolean");
        upload_field_set.AddField("Finalise Record", "", false, this.FIELD_TYPES);
        upload_field_set.AddField("HomeLoc", "", false, this.LOCATION_UPLOAD_FIELD_TYPES, "Location", has_value: true);
        upload_field_set.AddField("Notes", "", false, this.FIELD_TYPES);
        upload_field_set.AddField("Notes With User Stamp", "", false, this.FIELD_TYPES);
        upload_field_set.AddField("OwnerLoc", "", false, this.LOCATION_UPLOAD_FIELD_TYPES, "Location", has_value: true);
        upload_field_set.AddField("OtherLoc", "", false, this.LOCATION_UPLOAD_FIELD_TYPES, "Location", has_value: true);
        upload_field_set.AddField("PrimaryContactLoc", "", false, this.LOCATION_UPLOAD_FIELD_TYPES, "Location");
        upload_field_set.AddField("Record", "", false, this.FIELD_TYPES);
        upload_field_set.AddField("Record Number Pattern", "", false, this.FIELD_TYPES);
        upload_field_set.AddField("Record Access Controls", "", false, this.FIELD_TYPES);
        upload_field_set.AddField("Record Action", "", false, this.FIELD_TYPES, has_value: true);
        upload_field_set.AddField("Record Barcode", "", false, this.FIELD_TYPES);
        upload_field_set.AddField("Record Barcode To Append To", "", false, this.FIELD_TYPES);
        upload_field_set.AddField("Record Barcode To Prepend To", "", false, this.FIELD_TYPES);
        upload_field_set.AddField("Record Barcode Is Redaction Of", "", false, this.FIELD_TYPES);
        upload_field_set.AddField("Record Barcode Is Related To", "", false, this.FIELD_TYPES);
        upload_field_set.AddField("Record Barcode To Replace", "", false, this.FIELD_TYPES);
        upload_field_set.AddField("Record Is Attached To", "", false, this.FIELD_TYPES);
        upload_field_set.AddField("Record Is Redaction Of", "", false, this.FIELD_TYPES);
        upload_field_set.AddField("Record Is Related To", "", false, this.FIELD_TYPES);
        upload_field_set.AddField("Record To Append To", "", false, this.FIELD_TYPES);
        upload_field_set.AddField("Record To Prepend To", "", false, this.FIELD_TYPES);
        upload_field_set.AddField("Record To Replace", "", false, this.FIELD_TYPES);
        upload_field_set.AddField("Record To Rendition", "", false, this.FIELD_TYPES);
        // Read only on the Record To Rendition path, where an empty value falls back to a fixed
        // description.
        upload_field_set.AddField("Rendition Description", "", false, this.FIELD_TYPES);
        upload_field_set.AddField("Retention Schedule", "", false, this.FIELD_TYPES, has_value: true);
        upload_field_set.AddField("Security Caveat", "", false, this.FIELD_TYPES, has_value: true);
        upload_field_set.AddField("Security Level", "", false, this.FIELD_TYPES, has_value: true);
        upload_field_set.AddField("TR5 File Name", "", false, this.FIELD_TYPES);
        upload_field_set.AddField("TR5 Output Path", "", false, this.FIELD_TYPES, has_value: true);
        upload_field_set.AddField("Workflow Template", "", false, this.FIELD_TYPES, has_value: true);
        upload_field_set.AddField("Attach To Workflow", "", false, this.FIELD_TYPES);
        upload_field_set.AddField("Mail Message ID", "", false, this.FIELD_TYPES);
        return ActionResult.Success;
    }

    /// <summary>
    /// Adds one custom upload field for each user field of the record type currently entered,
    /// mapping the server's field type to an upload type name. It fails before connecting when
    /// Record Type is blank. Names already in custom_fields are skipped, so repeated calls add
    /// nothing new.
    /// </summary>
    public ActionResult GetCustomUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields)
    {
        var record_type = current_field_set.Fields["Record Type"].Value;

        if (string.IsNullOrWhiteSpace(record_type))
        {
            context.Logger.LogWarning("Record Type is required to auto populate custom fields");
            context.LogUserErrorMessage("Record Type is required to auto populate custom fields");
            return ActionResult.Failure;
        }

        Connection connection;
        string error_message;
        if (!_connector.GetConnection(context, connection_settings, out connection, out error_message))
        {
            context.LogUserErrorMessage("Connect failed - " + error_message);
            return ActionResult.Failure;
        }

        try
        {
            /// Code to fetch the custom user fields and their maximum lengths.
            /// The length field is only set for string fields, but this seems to be sufficient.
            var userFields = connection.ClientProxy.GetRecordTypeUserFields(record_type);
            if (userFields != null)
            {
                foreach (FieldDefinitionInfo field in userFields)
                {
                    string field_type = "String";
                    // Maps server user-field types to upload type names; any type not listed keeps
                    // the 'String' default, and Object fields become 'Location'. For example, a
                    // Number field is offered as 'Integer' and a DateTime field as 'Date/Time'.
                    switch (field.FieldType)
                    {
                        case UserFieldTypes.String:
                            field_type = "String";
                            break;
                        case UserFieldTypes.Number:
                            field_type = "Integer";
                            break;
                        case UserFieldTypes.Boolean:
                            field_type = "Boolean";
                            break;
                        case UserFieldTypes.Date:
                            field_type = "Date";
                            break;
                        case UserFieldTypes.DateTime:
                            field_type = "Date/Time";
                            break;
                        case UserFieldTypes.Decimal:
                            field_type = "Decimal";
                            break;
                        case UserFieldTypes.Text:
                            field_type = "Text";
                            break;
                        case UserFieldTypes.Currency:
                            field_type = "Currency";
                            break;
                        case UserFieldTypes.Object:
                            field_type = "Location";
                            break;
                    }

                    //Fetch the lookup set name if it exists.
                    if (custom_fields.Contains(field.Name))
                    {
                        // A name already defined, whether built-in or added by an earlier call, is
                        // left as it is.
                        context.Logger.LogInformation("Skipping field '" + field.Name + "', field already exists");
                    }
                    else
                    {
                        // A user field tied to a lookup set is marked as having values, which lets
                        // BrowseStaticFieldValue offer a lookup browse for it. Every type name is
                        // allowed, and field.Length is passed on as the length argument.
                        bool has_values = !string.IsNullOrEmpty(field.LookupSet);
                        custom_fields.AddField(field.Name, "", false, UploadFieldTypeNames.GetAllTypes(),
                            field_type, 0, field.Length, has_value: has_values);
                    }
                }
            }

            return ActionResult.Success;
        }
        catch (Exception e)
        {
            context.Logger.LogWarning(e, e.ToString());
            context.LogUserErrorMessage(e.Message);
            return ActionResult.Failure;
        }
        finally
        {
            _connector.ReleaseConnection(context, connection);
        }
    }

    /// <summary>
    /// This is the most complex method exposed by the connector as it does the upload to TRIM.
    /// The basic job here is to map the upload object fields to TRIM field names, and start
    /// preparing the query data to upload to TRIM.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="connection_settings"></param>
    /// <param name="upload_settings"></param>
    /// <param name="upload_field_set"></param>
    /// <param name="document_path">This param contains the path to the file, for the file (document) being uploaded.</param>
    /// <param name="index_file_path"></param>
    /// <param name="document_references"></param>
    /// <param name="document_info"></param>
    /// <returns></returns>
    public ActionResult UploadDocument(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
    {
        Connection connection;
        string error_message;
        if (!_connector.GetConnection(context, connection_settings, out connection, out error_message))
        {
            context.LogUserErrorMessage("Connect failed - " + error_message);
            return ActionResult.Failure;
        }
        // success is set only by the path that runs; it stays false if that path fails, while an
        // exception returns Failure directly.
        bool success = false;
        try
        {
            IRecordsManagerClient client_proxy = connection.ClientProxy;
            // Settings are read once and passed unchanged to every UploadRevision, UploadDocument
            // and container call below.
            string container_record_type = (upload_settings[CONTAINER_RECORD_TYPE]).Value;
            bool create_missing_container = (upload_settings[CREATE_MISSING_CONTAINERS]).Checked;
            bool put_doc_into_record = (upload_settings[ATTACH_DOCUMENT_TO_RECORD]).Checked;
            bool latest_file_part_when_closed = (upload_settings[LATEST_FILE_PART_WHEN_CLOSED]).Checked;
            var fields = upload_field_set.Fields;

            //Manual replacement of placeholders that are not easy to replace in the backend, and that we need a valid connection for (CurrentUserID).
            foreach (var f in fields)
            {
                // A value needs replacement when it contains a '<<...>>' token with at least one
                // character inside, such as '<<X>>'; the replaced text is written back into the
                // field set itself.
                if ((!string.IsNullOrEmpty(f.Value)) && Regex.IsMatch(f.Value, @"<<[^>]+>>"))
                {
                    context.Logger.LogDebug("Replacing placeholder on upload field '" + f.Name + "'");
                    f.Value = Common.TrimPlaceholderReplacer.ReplacePlaceholders(context, f.Value, "", "", client_proxy.CurrentUserID);
                }
            }

            //Populate the TRIM upload field list, with the value, name, and type.
            IUploadFieldDictionary upload_fields = ConvertUploadFields(fields);

            // Conversion happens after placeholder replacement, so the dictionary carries the
            // replaced values. With BypassDocumentUpload set, no document is sent and only the
            // container described by the fields is found or created.
            if (!upload_settings[BYPASS_DOCUMENT_UPLOAD].Checked)
            {
                // Receives the parent record first and is then replaced by the record returned
                // from the upload, whose number feeds document references and related records.
                RecordInfo record_info = null;
                bool record_found = true;

                // Picks the first filled parent-record field; null sends the document to the
                // new-record fallback below.
                ITargetField record_field = GetUploadParentRecordField(context, upload_field_set);
                // Tells the fallback whether a path already ran. It stays false through the switch
                // for Record To Rendition, which the block after the switch handles, and for a
                // container barcode that resolves to a container.
                bool handled_upload = false;
                if (record_field != null)
                {
                    switch (record_field.Name)
                    {
                        // Replace sends the new document as a revision of the found record,
                        // passing true as the fourth UploadRevision argument, as the container
                        // barcode path also does.
                        case "Record To Replace":
                        case "Record Barcode To Replace":
                            if (!this.GetUploadParentRecord(context, client_proxy, record_field, ref record_info, ref error_message))
                            {
                                context.Logger.LogWarning(error_message);
                                context.LogUserErrorMessage(error_message);
                                record_found = false;
                            }

                            // Each step runs only if the previous one succeeded, each failure is
                            // logged and shown, and success is finally taken from record_found.
                            if (record_found) //we found the record
                            {
                                context.Logger.LogDebug("Calling UploadRevision");
                                // On success the out record_info is the record after the upload,
                                // and its Number and Uri are what go into the document references.
                                record_found = client_proxy.UploadRevision(document_path, upload_fields, record_info.Uri, true, container_record_type, create_missing_container, put_doc_into_record, latest_file_part_when_closed, out error_message, out record_info);
                                if (!record_found)
                                {
                                    context.Logger.LogWarning(error_message);
                                    context.LogUserErrorMessage(error_message);
                                }
                            }

                            if (record_found) //we were able to update the record, now add the attachment
                            {
                                context.Logger.LogInformation("Replace version completed");
                                // Fills document_references with the uploaded record's number and
                                // URI for the caller.
                                DocumentReferencesFactory.PopulateDocumentReferences(record_info.Number, record_info.Uri, client_proxy, document_references);
                            }

                            success = record_found;
                            handled_upload = true;
                            break;
                        // Append: for an electronic record, checks out its current document,
                        // merges the new pages after the existing ones and uploads the merged file
                        // as a revision; for a paper record the new document is uploaded as is.
                        case "Record To Append To":
                        case "Record Barcode To Append To":
                            // Declared in this switch section but in scope across the whole
                            // switch, which is why the prepend case assigns them again instead of
                            // redeclaring them.
                            string checkout_path = "";
                            bool delete_temp_file = true;

                            if (!this.GetUploadParentRecord(context, client_proxy, record_field, ref record_info, ref error_message))
                            {
                                context.Logger.LogWarning(error_message);
                                context.LogUserErrorMessage(error_message);
                                record_found = false;
                            }

                            // IsElectronic decides between merging into the stored document and
                            // uploading the scan on its own.
                            if (!record_info.IsElectronic)
                            {
                                //Hard copy. In this scenario we just upload the same as if there is no other field. 
                                //We must also not remove the temp file as the basestation will try to remove it.
                                checkout_path = document_path;
                                delete_temp_file = false;
                            }
                            else
                            {
                                context.Logger.LogDebug("Calling CheckOutDocument");
                                // CheckOutDocument fills checkout_path with a local copy of the
                                // record's document, which becomes the merge target and the file
                                // uploaded as the revision.
                                record_found = client_proxy.CheckOutDocument(record_info.Uri, ref checkout_path, ref error_message);
                                if (!record_found)
                                {
                                    context.Logger.LogWarning(error_message);
                                    context.LogUserErrorMessage(error_message);
                                }

                                if (record_found) //we found the record
                                {
                                    context.Logger.LogDebug("Calling AppendPagesToDocument");
                                    // false selects append; the merged result is what is later
                                    // uploaded from checkout_path.
                                    if (!this.AppendPagesToDocument(context, document_path, checkout_path, false, ref error_message))
                                    {
                                        context.Logger.LogWarning(error_message);
                                        context.LogUserErrorMessage(error_message);
                                        record_found = false;
                                    }
                                }
                            }

                            if (record_found)
                            {
                                context.Logger.LogDebug("Calling UploadRevision");
                                // checkout_path is either the merged copy or, for a paper record,
                                // the original document.
                                record_found = client_proxy.UploadRevision(checkout_path, upload_fields, record_info.Uri, false, container_record_type, create_missing_container, put_doc_into_record, latest_file_part_when_closed, out error_message, out record_info);
                                if (!record_found)
                                {
                                    context.Logger.LogWarning(error_message);
                                    context.LogUserErrorMessage(error_message);
                                }
                            }

                            if (record_found)
                            {
                                context.Logger.LogInformation("Upload revision completed");
                                //Only if we were able to checkin/create a revision do we continue, otherwise continue to error handling.
                                DocumentReferencesFactory.PopulateDocumentReferences(record_info.Number, record_info.Uri, client_proxy, document_references);
                            }

                            // Only checked-out copies are deleted; a delete error is swallowed, so
                            // cleanup never changes the upload result.
                            if (delete_temp_file && File.Exists(checkout_path))
                            {
                                //For electronic attachments we can remove the merge/temp file.
                                try
                                {
                                    context.Logger.LogInformation("Deleting temp file: " + checkout_path);
                                    File.Delete(checkout_path);
                                }
                                catch (Exception) {/*OK*/}
                            }

                            success = record_found;
                            handled_upload = true;
                            break;
                        // Prepend mirrors append, except that AppendPagesToDocument is told to put
                        // the new pages before the existing ones.
                        case "Record To Prepend To":
                        case "Record Barcode To Prepend To":
                            // Must be assigned here, since values do not carry over between switch
                            // sections.
                            checkout_path = "";
                            delete_temp_file = true;

                            if (!this.GetUploadParentRecord(context, client_proxy, record_field, ref record_info, ref error_message))
                            {
                                context.Logger.LogWarning(error_message);
                                context.LogUserErrorMessage(error_message);
                                record_found = false;
                            }

                            if (!record_info.IsElectronic)
                            {
                                //Hard copy. In this scenario we just upload the same as if there is no other field. We must also not remove the temp file as the basestation will try to remove it.
                                checkout_path = document_path;
                                delete_temp_file = false;
                            }
                            else
                            {
                                context.Logger.LogDebug("Calling CheckOutDocument");
                                record_found = client_proxy.CheckOutDocument(record_info.Uri, ref checkout_path, ref error_message);
                                if (!record_found)
                                {
                                    context.Logger.LogWarning(error_message);
                                    context.LogUserErrorMessage(error_message);
                                }

                                if (record_found) //we found the record
                                {
                                    context.Logger.LogDebug("Calling AppendPagesToDocument");
                                    if (!this.AppendPagesToDocument(context, document_path, checkout_path, true, ref error_message))
                                    {
                                        context.Logger.LogWarning(error_message);
                                        context.LogUserErrorMessage(error_message);
                                        record_found = false;
                                    }
                                }
                            }

                            if (record_found)
                            {
                                context.Logger.LogDebug("Calling UploadRevision");
                                record_found = client_proxy.UploadRevision(checkout_path, upload_fields, record_info.Uri, false, container_record_type, create_missing_container, put_doc_into_record, latest_file_part_when_closed, out error_message, out record_info);
                                if (!record_found)
                                {
                                    context.Logger.LogWarning(error_message);
                                    context.LogUserErrorMessage(error_message);
                                }
                            }

                            if (record_found)
                            {
                                context.Logger.LogInformation("Upload revision completed");
                                //Only if we were able to checkin/create a revision do we continue, otherwise continue to error handling.
                                DocumentReferencesFactory.PopulateDocumentReferences(record_info.Number, record_info.Uri, client_proxy, document_references);
                            }

                            if (delete_temp_file && File.Exists(checkout_path))
                            {
                                //For electronic attachments we can remove the merge/temp file.
                                try
                                {
                                    context.Logger.LogInformation("Deleting temp file: " + checkout_path);
                                    File.Delete(checkout_path);
                                }
                                catch (Exception) {/*OK*/}
                            }

                            success = record_found;
                            handled_upload = true;
                            break;
                        // Record or Record Barcode: the document becomes a new version of the
                        // found record, with no checkout or merge.
                        case "Record": //Out-of-box deployment.
                        case "Record Barcode":
                            if (!this.GetUploadParentRecord(context, client_proxy, record_field, ref record_info, ref error_message))
                            {
                                context.Logger.LogWarning(error_message);
                                context.LogUserErrorMessage(error_message);
                                record_found = false;
                            }

                            if (record_found) //we found the record
                            {
                                context.Logger.LogDebug("Calling UploadRevision");
                                record_found = client_proxy.UploadRevision(document_path, upload_fields, record_info.Uri, false, container_record_type, create_missing_container, put_doc_into_record, latest_file_part_when_closed, out error_message, out record_info);
                                if (!record_found)
                                {
                                    context.Logger.LogWarning(error_message);
                                    context.LogUserErrorMessage(error_message);
                                }
                            }

                            if (record_found) //we were able to update the record, now add the attachment
                            {
                                context.Logger.LogInformation("New version completed");
                                DocumentReferencesFactory.PopulateDocumentReferences(record_info.Number, record_info.Uri, client_proxy, document_references);
                            }

                            success = record_found;
                            handled_upload = true;
                            break;
                        // If the barcode names a container, nothing is uploaded here and the
                        // fallback creates a new record; otherwise the document goes up as a
                        // revision of the named record.
                        case "Container Barcode/Record Barcode":
                            if (!this.GetUploadParentRecord(context, client_proxy, record_field, ref record_info, ref error_message))
                            {
                                context.Logger.LogWarning(error_message);
                                context.LogUserErrorMessage(error_message);
                                record_found = false;
                            }

                            // Leaving handled_upload false is what routes a container match to the
                            // UploadDocument call below.
                            if (record_found && record_info.IsContainer)
                            {
                                handled_upload = false;
                            }
                            else
                            {
                                if (record_found) //we found the record
                                {
                                    context.Logger.LogDebug("Calling UploadRevision");
                                    record_found = client_proxy.UploadRevision(document_path, upload_fields, record_info.Uri, true, container_record_type, create_missing_container, put_doc_into_record, latest_file_part_when_closed, out error_message, out record_info);
                                    if (!record_found)
                                    {
                                        context.Logger.LogWarning(error_message);
                                        context.LogUserErrorMessage(error_message);
                                    }
                                }

                                if (record_found) //we were able to update the record, now add the attachment
                                {
                                    context.Logger.LogInformation("New version completed");
                                    DocumentReferencesFactory.PopulateDocumentReferences(record_info.Number, record_info.Uri, client_proxy, document_references);
                                }

                                success = record_found;
                                handled_upload = true;
                            }
                            break;
                    }

                    //RENDITIONS
                    if (record_field.Name == "Record To Rendition")
                    {
                        if (!this.GetUploadParentRecord(context, client_proxy, record_field, ref record_info, ref error_message))
                        {
                            context.Logger.LogWarning(error_message);
                            context.LogUserErrorMessage(error_message);
                            record_found = false;
                        }

                        string rendition_description = "Rendition attached by PriraTor";

                        // Reads Rendition Description by name and relies on the built-in field
                        // being in the set.
                        if (!string.IsNullOrEmpty(upload_field_set.Fields["Rendition Description"].Value))
                        {
                            rendition_description = upload_field_set.Fields["Rendition Description"].Value;
                        }

                        if (record_found)
                        {
                            context.Logger.LogInformation("Preforming output method: Rendition");
                            if (!string.IsNullOrEmpty(document_path))
                            {
                                if (File.Exists(document_path))
                                {
                                    // The out value of the rendition call is discarded; only its
                                    // boolean result decides success.
                                    if (client_proxy.AttachRendition(0, document_path, record_info.Uri, null, rendition_description, ref error_message, out _))
                                    {
                                        context.Logger.LogInformation("Attach rendition completed"); ;
                                    }
                                    else
                                    {
                                        record_found = false;
                                    }
                                }
                                else
                                {
                                    context.Logger.LogWarning("Upload Rendition Document Path was not valid");
                                    record_found = false;
                                }
                            }
                            else
                            {
                                context.Logger.LogWarning("Upload Rendition Document Path was not provided");
                                record_found = false;
                            }
                        }

                        success = record_found;
                        handled_upload = true;
                    }
                }

                //Out-of-box deployment.
                if (!handled_upload)
                {
                    // Reached when there is no parent field or a container barcode matched: the
                    // document and fields create a new record.
                    context.Logger.LogDebug("Calling UploadDocument");
                    record_found = client_proxy.UploadDocument(document_path, upload_fields, container_record_type, create_missing_container, put_doc_into_record, latest_file_part_when_closed, out error_message, out record_info);
                    if (record_found)
                    {
                        context.Logger.LogInformation("Upload document completed");
                        DocumentReferencesFactory.PopulateDocumentReferences(record_info.Number, record_info.Uri, client_proxy, document_references);
                    }
                    else
                    {
                        context.Logger.LogWarning(error_message);
                        context.LogUserErrorMessage(error_message);
                    }

                    success = record_found;
                }

                // Related records are created only after a successful upload and are linked to the
                // number of the record just uploaded; an empty Create Related Records value does
                // nothing.
                if (success)
                {
                    this.CreateRelatedRecords(context, client_proxy, upload_fields["Create Related Records"].Value, "", record_info.Number);
                }
            }
            else //container upload only
            {
                // Resets error_message so that text from an earlier step does not show here. The
                // container is found or created from the same field dictionary, with the
                // CreateMissingContainers setting passed along.
                error_message = "";
                context.Logger.LogDebug("Calling ApplyContainer");
                bool container_found = client_proxy.GetOrCreateUploadContainer(upload_fields, container_record_type, create_missing_container, ref error_message);
                if (!container_found)
                {
                    context.Logger.LogWarning(error_message);
                    context.LogUserErrorMessage(error_message);
                }

                success = container_found;
            }
        }
        catch (Exception e)
        {
            context.Logger.LogWarning(e, e.ToString());
            context.LogUserErrorMessage("Upload document exception - " + e.Message);
            return ActionResult.Failure;
        }
        finally
        {
            _connector.ReleaseConnection(context, connection);
        }

        // An exception has already returned Failure, so this result reflects only the path that
        // ran.
        return success ? ActionResult.Success : ActionResult.Failure;
    }

    /// <summary>
    /// Registers the five upload settings with their defaults and hooks BrowsingUploadSettings to
    /// the settings browse event, so the container record type can be picked from the server.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings upload_settings)
    {
        // The container record type defaults to 'Folder', and the check boxes default to on except
        // BypassDocumentUpload, which defaults to off.
        upload_settings.AddBrowseSetting(CONTAINER_RECORD_TYPE, "Container Record Type Name", "The name of the Container Record Type used on this system (usually Folder unless its using a custom name). Only applies to Container Barocde mappings", ConnectorBrowseButtons.ComboList, ConnectorEditModes.EnabledAlways, "Folder");
        upload_settings.AddCheckBoxSetting(CREATE_MISSING_CONTAINERS, "Create Missing Containers", "Set this to Yes to allow upload to create a new container when the New Container search finds no matched", "True", "False", true);
        upload_settings.AddCheckBoxSetting(BYPASS_DOCUMENT_UPLOAD, "Bypass Document Upload", "Set this to Yes to ignore the document upload. This is used to create sub folders, without requiring a document to be uploaded", "True", "False", false);
        upload_settings.AddCheckBoxSetting(ATTACH_DOCUMENT_TO_RECORD, "Attach Document To Record", "Set this to Yes to attach the document when uploading to a new record, or No to not attach the document", "True", "False", true);
        upload_settings.AddCheckBoxSetting(LATEST_FILE_PART_WHEN_CLOSED, "Use latest file part when part closed", "Set this to use latest file part when part closed", "True", "False", true);
        upload_settings.SettingBrowsing += new EventHandler<SettingBrowsingEventArgs>(this.BrowsingUploadSettings);
        return true;
    }

    /// <summary>
    /// Handles a settings browse request. Only the Container Record Type setting has a dialog,
    /// limited to container record types; a pick becomes e.NewValue and closing without one
    /// cancels. Connect failures and exceptions also cancel, and other settings get neither a value
    /// nor a cancel.
    /// </summary>
    private void BrowsingUploadSettings(object sender, SettingBrowsingEventArgs e)
    {
        Connection connection;
        string error_message;
        if (!_connector.GetConnection(e.Context, e.ConnectionSettings, out connection, out error_message))
        {
            e.Context.LogUserErrorMessage("Connect failed - " + error_message);
            e.Cancel = true;
            return;
        }

        try
        {
            IRecordsManagerClient client_proxy = connection.ClientProxy;

            // The connection is opened before this check, so browsing any setting connects, even
            // one with no dialog.
            if (e.CurrentSetting.Id == CONTAINER_RECORD_TYPE)
            {
                try
                {
                    RecordTypeInfo record_type_info = client_proxy.BrowseRecordTypes(RecordTypeFilters.ContainerTypes, e.Context.OwnerWindowHandle);
                    if (record_type_info != null)
                    {
                        e.NewValue = record_type_info.Name;
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }
                finally
                {
                    // Returns focus to the owner window even if the dialog throws.
                    ForegroundWindowSetter.Set(e.Context.OwnerWindowHandle);
                }
            }
        }
        catch (Exception ex)
        {
            e.Context.Logger.LogWarning(ex, ex.ToString());
            e.Context.LogUserErrorMessage("Show browse dialog exception - " + ex.Message);
            e.Cancel = true;
            return;
        }
        finally
        {
            _connector.ReleaseConnection(e.Context, connection);
        }
    }

    /// <summary>
    /// This method is used to identify if the user has provided the fields required to identify and upload the document to an existing record.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="upload_field_set"></param>
    /// <returns></returns>
    private ITargetField GetUploadParentRecordField(IContext context, IFieldSet upload_field_set)
    {
        //This loops through the list of all fields we have received from the upload dialog in PriraTor (based on the SDK mappings), until
        //we detect one of the defined parent record fields (Record Barcode, Record Number, etc) and we then return that field.

        foreach (ITargetField field in upload_field_set.Fields)
        {
            // Ignored or blank fields never count, so an empty parent field falls through to a new
            // record; when several are filled, the first in field order wins.
            if (!field.IsIgnored && !string.IsNullOrWhiteSpace(field.Value))
            {
                switch (field.Name)
                {
                    case "Record":
                    case "Record Barcode":
                    case "Container Barcode/Record Barcode":
                    case "Record To Replace":
                    case "Record Barcode To Replace":
                    case "Record To Append To":
                    case "Record To Rendition":
                    case "Record Barcode To Append To":
                    case "Record To Prepend To":
                    case "Record Barcode To Prepend To":
                        context.Logger.LogInformation("Detected parent record field: " + field.Name);
                        return field;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Resolves the parent record named by upload_field and returns it through parent_record, which
    /// is reset to null first so a failure leaves no earlier record behind. Number fields may hold
    /// a record number or a numeric URI; barcode fields must validate as record barcodes for the
    /// current database before their URI is extracted. Any failure, including an exception, sets
    /// error_message and returns false.
    /// </summary>
    private bool GetUploadParentRecord(IContext context, IRecordsManagerClient client_proxy, ITargetField upload_field, ref RecordInfo parent_record, ref string error_message)
    {
        // We do not know explicitly what we are looking for. It can be now container or a record, or a barcode 
        bool success = true;
        parent_record = null;
        try
        {
            string uri = "";
            bool is_from_uri = false;
            switch (upload_field.Name)
            {
                case "Record":
                case "Record To Replace":
                case "Record To Append To":
                case "Record To Prepend To":
                case "Record To Rendition":
                    context.Logger.LogInformation(string.Format("Extracting record uri from field = {0}, value = {1}", upload_field.Name, upload_field.Value));
                    // Sets is_from_uri to decide whether the returned text is looked up as a URI
                    // or as a record number.
                    uri = CommonFunctions.CalculateIfFieldValueIsNumericURI(upload_field.Value, ref is_from_uri);
                    break;
                case "Record Barcode":
                case "Container Barcode/Record Barcode":
                case "Record Barcode To Replace":
                case "Record Barcode To Append To":
                case "Record Barcode To Prepend To":
                    string barcode_type = "";
                    // Validates the barcode against the 'R' kind and the connected database ID; on
                    // failure, barcode_type is appended to the error message.
                    if (BarcodeUtil.Validate(upload_field.Value, "R", client_proxy.CurrentDatabaseID, ref barcode_type))
                    {
                        context.Logger.LogInformation(string.Format("Extracting record uri from barcode field = {0}, value = {1}", upload_field.Name, upload_field.Value));
                        uri = BarcodeUtil.ExtractUri(upload_field.Value).ToString();
                        is_from_uri = true;
                    }
                    else
                    {
                        error_message = "TRIM barcode validation failed - " + barcode_type;
                        success = false;
                    }
                    break;
                default:
                    error_message = "GetUploadParentRecord Error: field is not supported";
                    success = false;
                    break;
            }

            if (success)
            {
                if (is_from_uri)
                {
                    context.Logger.LogInformation("Getting record info. Uri=" + uri);
                    // int.Parse throws on non-numeric text, and the catch below turns that into a
                    // false result with the exception message.
                    parent_record = client_proxy.GetRecordInfoByUri(int.Parse(uri));
                }
                else
                {
                    context.Logger.LogInformation("Getting record info. Number=" + uri);
                    parent_record = client_proxy.GetRecordInfoByNumber(uri);
                }

                if (parent_record != null)
                {
                    context.Logger.LogInformation("Found record");
                    success = true;
                }
                else
                {
                    error_message = "Invalid Record Type format, missing URI";
                    success = false;
                }
            }
        }
        catch (Exception e)
        {
            error_message = "GetUploadParentRecord Exception: " + e.Message;
            success = false;
        }

        return success;
    }

    /// <summary>
    /// Merges source_file into target_file, before its pages when prepend_pages is true and after
    /// them otherwise. The target must end in TIF or PDF, and the source must share its extension:
    /// a target 'A.PDF' gives file_type 'PDF', so a source 'scan.TIF' is rejected. Errors come back
    /// through error_message with false, and exceptions are reported the same way.
    /// </summary>
    private bool AppendPagesToDocument(IContext context, string source_file, string target_file, bool prepend_pages, ref string error_message)
    {
        bool success = false;
        try
        {
            bool has_error = false;

            if (!PathUtil.FileHasExtension(target_file, "TIF") && !PathUtil.FileHasExtension(target_file, "PDF"))
            {
                error_message = "Append/Prepend functionality only supports TIF and PDF files.";
                has_error = true;
            }

            if (!has_error)
            {
                // Takes the target's extension without the dot, so the source is compared against
                // the checked-out document's format.
                string file_type = Path.GetExtension(target_file).TrimStart('.');
                context.Logger.LogInformation("Existing document file type is " + file_type.ToUpper());

                if (!PathUtil.FileHasExtension(source_file, file_type))
                {
                    error_message = "Unable to Append/Prepend pages to existing document - file format does not match.";
                    has_error = true;
                }
            }

            // Each step runs only while has_error is false, so the first failure's message is the
            // one returned.
            if (!has_error && prepend_pages)
            {
                context.Logger.LogInformation("Prepending pages to existing document");
                if (!context.GetService<IDocumentCombiner>().MergeDocuments(source_file, target_file, MergeActions.PrependPages))
                {
                    error_message = "Prepend pages to existing document failed";
                    has_error = true;
                }
            }

            if (!has_error && !prepend_pages)
            {
                context.Logger.LogInformation("Appending pages to existing document");
                if (!context.GetService<IDocumentCombiner>().MergeDocuments(source_file, target_file, MergeActions.AppendPages))
                {
                    error_message = "Append pages to existing document failed";
                    has_error = true;
                }
            }

            success = !has_error;
        }
        catch (Exception e)
        {
            error_message = "AppendPagesToDocument Exception: " + e.Message;
            success = false;
        }

        return success;
    }

    /// <summary>
    /// Parses records_string and, for each record, finds an existing record or creates one, then
    /// links it to the parent as related. Records are separated by '##', and each is written
    /// 'id||type||container||field||field...', with each field written 'name::value' or
    /// 'name::value::type'. The first malformed record or field, or a failed create, stops with
    /// false, and records processed before it stay linked.
    /// </summary>
    private bool CreateRelatedRecords(IContext context, IRecordsManagerClient client_proxy, string records_string, string relationship_type, string parent_document_number)
    {
        if (!string.IsNullOrEmpty(records_string))
        {
            // Empty input returns true without any work. Because StringSplitOptions.None keeps
            // empty entries, a trailing '##' yields an empty record, which has fewer than four
            // parts and ends the loop with false.
            string[] record_list = records_string.Split(new string[] { RECORD_DELIMITER }, System.StringSplitOptions.None);
            if (record_list != null)
            {
                foreach (string record_string in record_list)
                {
                    // Capped at four parts so everything after the third '||' stays together as
                    // the field list. For 'INV1||Invoice||Box1||Ref::123||Amount::50::Integer' the
                    // parts are 'INV1', 'Invoice', 'Box1' and 'Ref::123||Amount::50::Integer'.
                    string[] record_parts = record_string.Split(new string[] { RECORD_PART_DELIMITER }, 4, System.StringSplitOptions.None);
                    string doc_num = "";
                    context.Logger.LogInformation("Record Part count: " + record_parts.Length);
                    if (record_parts.Length > 3)
                    {
                        string id = record_parts[0];
                        string record_type = record_parts[1];
                        string default_container = record_parts[2];
                        // The remainder is split again on '||' into single fields; in the example
                        // this gives 'Ref::123' and 'Amount::50::Integer'.
                        string[] record_fields = record_parts[3].Split(new string[] { RECORD_PART_DELIMITER }, System.StringSplitOptions.None);
                        var fields = new List<CustomField>();

                        foreach (string record_field in record_fields)
                        {
                            // Capped at three pieces, so anything after a second '::' lands in the
                            // type. 'Ref::123' gives name Ref, value 123 and the default type
                            // String, while 'Amount::50::Integer' sets type Integer.
                            var fieldsplit = record_field.Split(new string[] { FIELD_DELIMITER }, 3, System.StringSplitOptions.None);
                            if (fieldsplit.Length < 2)
                            {
                                context.Logger.LogWarning("Invalid field in related records string");
                                return false;
                            }

                            var field = new CustomField();
                            field.Name = fieldsplit[0];
                            field.Value = fieldsplit[1];

                            if (fieldsplit.Length > 2)
                            {
                                field.Type = fieldsplit[2];
                            }

                            if (string.IsNullOrEmpty(field.Type))
                            {
                                field.Type = "String";
                            }

                            fields.Add(field);
                        }

                        CustomField[] criteria;
                        {
                            // Only the first field is used as the search criterion, so the field
                            // written first for a record decides whether an existing record
                            // matches.
                            criteria = fields.Take(1).ToArray();
                        }
                        // RecordExists returns the found record's number in doc_num. A missing
                        // record is created with default_container as its container and the id as
                        // its title, and then gets every parsed field set on it.
                        if (!client_proxy.RecordExists(id, record_type, null, criteria, out doc_num))
                        {
                            //Create the record
                            context.Logger.LogInformation("Record not found - creating new record");
                            var createOptions = new CreateRecordOptions();
                            createOptions.DefaultContainer = default_container;
                            createOptions.DefaultTitle = id;
                            createOptions.RecordType = record_type;

                            string error_message = "";
                            if (client_proxy.CreateRecord(context.OwnerWindowHandle, "", createOptions, false, ref error_message, out RecordInfo trim_record_info) == TrimActionResult.Success)
                            {
                                doc_num = trim_record_info.Number;
                                client_proxy.SetRecordCustomFields(fields.ToArray(), doc_num, ref error_message);
                            }
                            else
                            {
                                context.Logger.LogWarning("An error occurred while creating related record(s): " + error_message);
                                return false;
                            }
                        }
                    }
                    else
                    {
                        context.Logger.LogWarning("Invalid number of record parts in related records string");
                        return false;
                    }
                    //Link parent-child
                    context.Logger.LogInformation(string.Format("Adding relationship: Parent: {0}, Relation: {1}", parent_document_number, doc_num));
                    // Runs for found and newly created records alike, linking each one to the
                    // uploaded record's number.
                    client_proxy.AddRelationship(parent_document_number, doc_num);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Copies one target field into the entry type the client expects: name, allowed and selected
    /// types, user-custom and ignored flags, value and both length limits; a null FieldTypes stays
    /// null.
    /// </summary>
    private static UploadFieldInfo ConvertUploadTargetField(ITargetField field)
    {
        UploadFieldInfo new_field = new UploadFieldInfo();

        new_field.FieldName = field.Name;
        new_field.FieldTypes = field.Definition.FieldTypes?.ToArray();
        new_field.SelectedType = field.SelectedType;
        new_field.isUserCustom = field.Definition.IsUserCustom;
        new_field.isIgnored = field.IsIgnored;
        new_field.Value = field.Value;
        new_field.SystemMaxLength = field.Definition.SystemMaxLength;
        new_field.UserMaxLengthDefault = field.Definition.UserMaxLengthDefault;
        return new_field;
    }

    /// <summary>
    /// Builds the dictionary passed to every client upload call. A null input yields an empty
    /// dictionary, and ignored fields are kept with their flag set rather than dropped.
    /// </summary>
    private static IUploadFieldDictionary ConvertUploadFields(IEnumerable<ITargetField> upload_fields)
    {
        UploadFieldDictionary new_fields = new UploadFieldDictionary();
        if (upload_fields != null)
        {
            foreach (ITargetField field in upload_fields)
            {
                UploadFieldInfo custom_field = ConvertUploadTargetField(field);
                new_fields.Add(custom_field);
            }
        }

        return new_fields;
    }
}
