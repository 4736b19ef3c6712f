/*
 * Provides the FTP upload action: it defines one built-in Folder field, lets the user browse for
 * its value, and uploads the document, its index file or both into that folder. UploadDocument
 * reads the folder from the field set and the store choice and temporary-extension flag from the
 * upload settings. It then sends each chosen file through FtpUtil.OutputFile in turn. Each entry
 * point that opens a session returns the connector's result unchanged when it is not Success.
 */
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Ftp.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;

namespace PriraTor.Connectors.Ftp.Client.Actions;

internal class UploadDocumentProvider : IUploadDocument
{
    private const string STORE_SETTING_ID = "store";
    private const string USE_TMP_EXTENSION_SETTING_ID = "UseTemporaryExtension";
    private const string FOLDER_FIELD_NAME = "Folder";
    private const string FIELD_TYPE_STRING = "String";

    /// <summary>
    /// These texts are both the dropdown entries and the values UploadDocument's switch compares
    /// against, so changing one stops values equal to the old text from matching any case.
    /// </summary>
    private const string STORE_OPTION_BOTH = "Document and Index File";
    private const string STORE_OPTION_DOCUMENT = "Document Only";
    private const string STORE_OPTION_INDEX = "Index File Only";

    private readonly string[] FIELD_TYPES = { FIELD_TYPE_STRING };

    private readonly string[] STORE_OPTIONS = [STORE_OPTION_BOTH, STORE_OPTION_DOCUMENT, STORE_OPTION_INDEX];
    private readonly Connector _connector;

    public UploadDocumentProvider(Connector connector)
    {
        _connector = connector;
    }

    /// <summary>
    /// Defines the only built-in field, a visible, String-typed Folder field that is never
    /// required, and turns off entry of arbitrary field names; returns Success on every path.
    /// </summary>
    public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
    {
        upload_field_set.AvailableFieldTypes = FIELD_TYPES;
        upload_field_set.AllowArbitraryFieldNameEntry = false;
        upload_field_set.AddField(
            name: FOLDER_FIELD_NAME,
            value: "",
            visible: true,
            available_field_types: FIELD_TYPES,
            field_type: FIELD_TYPE_STRING,
            min_length: 0,
            max_length: 0,
            value_required_type: ValueRequiredTypes.Never,
            prompt_if_invalid: true);
        return ActionResult.Success;
    }

    /// <summary>
    /// Custom fields are not offered; every call returns Failed.
    /// </summary>
    public ActionResult GetCustomUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields)
    {
        return ActionResult.Failed;
    }

    /// <summary>
    /// Opens the FTP folder browser for a static field value, and field_value is replaced only when
    /// the browse returns true. The result is Success, Failed on a false browse, the session's own
    /// result on a session failure, or Error on an exception.
    /// </summary>
    public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
    {
        try
        {
            var (result, Session) = _connector.GetOrCreateSession(context, connection_settings);

            if (result != ActionResult.Success)
            {
                return result;
            }
            
            var currentPath = field_value;

            if (FtpUtil.BrowseFolders(Session, "", context, null, context.OwnerWindowHandle, out currentPath))
            {
                field_value = currentPath;
                return ActionResult.Success;
            }
            return ActionResult.Failed;
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"BrowseStaticFieldValue Ex: {ex.Message}");
            return ActionResult.Error;
        }
    }

    public ActionResult UploadDocument(
        IContext context,
        ISettings connection_settings,
        ISettings upload_settings,
        IFieldSet upload_field_set,
        string document_path,
        string? index_file_path,
        Sdk.Core.IDocumentReferenceCollection document_references,
        IDocumentInfo? document_info)
    {
        try
        {
            var (result, Session) = _connector.GetOrCreateSession(context, connection_settings);

            if (result != ActionResult.Success)
            {
                return result;
            }

            // The target folder comes from the Folder field of the field set, not from the upload
            // settings.
            string targetFolder = upload_field_set.Fields[FOLDER_FIELD_NAME].Value;
            bool tempExtension = upload_settings[USE_TMP_EXTENSION_SETTING_ID].Checked;
            string tempExtensionString = ".tmp"; // This is hardcoded for Ftp
            var filesToProcess = new List<string>();

            // Builds the upload list from the store choice. 'Document and Index File' adds the
            // document and then the index file if its path is non-empty, and each of the other two
            // options adds one path. Any other value leaves the list empty, so nothing is uploaded
            // and Success is returned.
            switch (upload_settings[STORE_SETTING_ID].Value)
            {
                case STORE_OPTION_BOTH:
                    filesToProcess.Add(document_path);
                    if (!string.IsNullOrEmpty(index_file_path))
                    {
                        filesToProcess.Add(index_file_path);
                    }
                    break;

                case STORE_OPTION_DOCUMENT:
                    filesToProcess.Add(document_path);
                    break;

                case STORE_OPTION_INDEX:
                    filesToProcess.Add(index_file_path);
                    break;
            }

            // Files go up in list order, and the loop stops at the first non-Success result, so
            // with both selected a failed document upload means the index file is not sent.
            foreach (var item in filesToProcess)
            {
                context.Logger.LogInformation($"Processing file '{item}'");

                var result1 = FtpUtil.OutputFile(Session,
                                                item,
                                                targetFolder,
                                                tempExtension,
                                                tempExtensionString,
                                                context,
                                                context.OwnerWindowHandle);
                if (result1 != ActionResult.Success)
                {
                    return result1;
                }
            }

            return ActionResult.Success;
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"UploadDocument Ex: {ex.Message}");
            return ActionResult.Error;
        }
    }

    /// <summary>
    /// Declares the store dropdown, which defaults to uploading both items, and the
    /// temporary-extension checkbox, which is checked by default; returns true.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings upload_settings)
    {
        

        upload_settings.AddListSetting(
            name: STORE_SETTING_ID,
            label: "Upload",
            description: "Select which item(s) to upload to the server",
            connectorEditMode: ConnectorEditModes.DropDownList,
            defaultValue: STORE_OPTION_BOTH,
            options: STORE_OPTIONS);

        upload_settings.AddCheckBoxSetting(USE_TMP_EXTENSION_SETTING_ID, 
                                           label: "Use TMP Extension During Transfer", 
                                           description: "Check this to use .tmp extension when transferring the file to the FTP server",
                                           defaultValue: "true", 
                                           unCheckedValue: "false");
        return true;
    }
      
}
